/*
 * Remembers the name each pooled object was registered under; re-adding an object overwrites its
 * name, and null objects are ignored.
 */
using System.Collections.Generic;

public class PoolItemsMapper {

    private Dictionary<AObjectScript, string> _poolMapper = new Dictionary<AObjectScript, string>();


    public void AddItemToMapper(string name, AObjectScript obj)
    {
        if (obj == null)
            return;
        _poolMapper[obj] = name;
    }

    public string GetNameFromMapper(AObjectScript obj)
    {
        // The dictionary indexer throws KeyNotFoundException for an object that was never added.
        return _poolMapper[obj];
    }

}
