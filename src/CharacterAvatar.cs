/*
 * Scales and turns one avatar on the scroller by its distance to a point at the ring's front, so
 * closer avatars grow. An avatar within 1.5 units reports itself once to CharacterActivation as
 * centered and plays its sound. When OnPlayAvatar fires, only the avatar that reported stops
 * facing a fixed point and turns toward a fixed rotation.
 */
using UnityEngine;

public class CharacterAvatar : MonoBehaviour
{
	private CharactersScroller _scroller;
	private Vector3 _targetPoint;
	private bool _selectedAvatarSend;
    private Vector3 _lookAtVector = new Vector3(30,0,-100);
    private float _scaleToLargeDistance = 1.5f;
    private bool _releaseLookAtForAnimation = false;
       
    void OnEnable()
    {
        _scroller = GetComponentInParent<CharactersScroller>();
        _targetPoint = new Vector3(0, 0, -_scroller.RotatorRadius);
        CharacterActivation.OnPlayAvatar += AnimateSelected;
    }

    void OnDisable()
    {
        CharacterActivation.OnPlayAvatar -= AnimateSelected;
    }
	
	// Update is called once per frame
	void Update () 
	{
        transform.localScale = Vector3.Lerp(transform.localScale, ScaleAvatar, Time.deltaTime*20);
        if(_releaseLookAtForAnimation)
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0,180,0), Time.deltaTime*4);
        else
		    transform.LookAt(_lookAtVector);
	}

    void AnimateSelected()
    {
        if(_selectedAvatarSend)
        {
            _releaseLookAtForAnimation = true;
            
        }
            
    }

	Vector3 ScaleAvatar 
	{
		get 
		{
			// Scale falls by 0.1 per unit of distance and is floored at 0.2, which applies beyond
			// 8 units. Inside 1.5 units it is boosted: a distance of 1 gives
			// 0.9*(1+0.5*0.7)=1.215, and a distance of 0 gives 2.05.
			Vector3 pendingScale = Vector3.one*(1 - Vector3.Distance(transform.position, _targetPoint)/10);
            if(pendingScale.x < 0.2f) return Vector3.one*0.2f;
            else if(Vector3.Distance(transform.position, _targetPoint) <= _scaleToLargeDistance )
            {
                
                SetCurrentAvatarAsSelected = transform;
                return pendingScale*(1 + (_scaleToLargeDistance - Vector3.Distance(transform.position, _targetPoint))*0.7f);
            }
                
			else
			{
                // Clearing the flag once out of range lets the avatar report again the next time
                // it is centered.
                _selectedAvatarSend = false;
                return pendingScale;	
			}
		}
	}

    Transform SetCurrentAvatarAsSelected
	{
		set
		{
			if(!_selectedAvatarSend)
			{
				GetComponentInParent<CharacterActivation>().CheckSelectedAvatar(value);
				_selectedAvatarSend = true;
                GetComponent<AudioSource>().Play();
			}	
		}
	}
}
