/*
 * Keeps obstacles with the _avoidItems tags from appearing too close to obstacles with the
 * _mainItem tag. InspectSpawnedItem sorts each spawned obstacle by tag into one of two lists and
 * checks it against the enabled members of the other list. The checked area is a rectangle around
 * the main item: within twice _distance along its facing axis and within _distance across. A new
 * main item despawns any nearby avoid items. A new avoid item despawns itself, but only when its
 * Size exceeds PlayerSize.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpawnAvoider {

    [SerializeField]
    private string _mainItem = "car";

    [SerializeField]
    private string[] _avoidItems = {  "drzewo", "drzewo_donica" };

    [SerializeField]
    private float _distance = 20;


    private List<AObstacleScript> _avoidItemList = new List<AObstacleScript>();
    private List<AObstacleScript> _mainItemList = new List<AObstacleScript>();

    /// <summary>
    /// With a PlayerSize of 1, an avoid item that spawns near a main item is removed only if its
    /// Size is above 1.
    /// </summary>
    public SpawnAvoider()
    {
        PlayerSize = 1;
    }

    public float PlayerSize { set; get; }

    public void InspectSpawnedItem(AObjectScript obj, string objTag)
    {
        var script = obj as AObstacleScript;
        if (script == null)
            return;
        if (objTag == _mainItem)
        {
            AddMainItem(script);
        }
        else
        {
            for (int i = 0; i < _avoidItems.Length; i++)
            {
                if (objTag == _avoidItems[i])
                {
                    AddAvoidItem(script);
                }
            }
        }
    }

    private void AddMainItem(AObstacleScript main)
    {
        // Lists only grow; an object spawned again is not added twice, and despawned entries stay
        // listed, so the IsEnabled check filters them out.
        if (!_mainItemList.Contains(main))
            _mainItemList.Add(main);
           
        for (int i = 0; i < _avoidItemList.Count; i++)
        {
            if (_avoidItemList[i].IsEnabled)
            {
                float distanceX, distanceZ;

                distanceX = Mathf.Abs(main.transform.position.x - _avoidItemList[i].transform.position.x);
                distanceZ = Mathf.Abs(main.transform.position.z - _avoidItemList[i].transform.position.z);
                if (main.transform.forward == Vector3.forward || main.transform.forward == Vector3.back)
                {
                    // Example: with _distance 20 and a main item facing forward, an avoid item 30
                    // ahead and 10 to the side is despawned, while one 45 ahead is kept.
                    if (distanceZ < _distance * 2 && distanceX < _distance)
                    {
                        _avoidItemList[i].Despawn();
                    }
                }
                else
                {
                    if (distanceZ < _distance && distanceX < _distance * 2)
                    {
                        _avoidItemList[i].Despawn();
                    }
                }
            }
           

        }
    }

    private void AddAvoidItem(AObstacleScript avoid)
    {
        if (!_avoidItemList.Contains(avoid))
            _avoidItemList.Add(avoid);

        for (int i = 0; i < _mainItemList.Count; i++)
        {
            if (_mainItemList[i].IsEnabled)
            {
                float distanceX, distanceZ;

                distanceX = Mathf.Abs(avoid.transform.position.x - _mainItemList[i].transform.position.x);
                distanceZ = Mathf.Abs(avoid.transform.position.z - _mainItemList[i].transform.position.z);
                if (_mainItemList[i].transform.forward == Vector3.forward || _mainItemList[i].transform.forward == Vector3.back)
                {
                    if (avoid.Size > PlayerSize && distanceZ < _distance * 2 && distanceX < _distance)
                    {
                        avoid.Despawn();
                        // One despawn is enough, so the loop stops at the first clash.
                        return;
                    }
                }
                else
                {
                    // A main item that does not face forward or back swaps the axes, so the long
                    // side of the area runs along x.
                    if (avoid.Size > PlayerSize && distanceZ < _distance && distanceX < _distance * 2)
                    {
                        avoid.Despawn();
                        return;
                    }
                }
            }


        }
    }

}
