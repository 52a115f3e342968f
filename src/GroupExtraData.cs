/*
 * Extra settings of a group: scene order by Id, a unique id and a data source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class GroupExtraData
{
    public List<int> SceneSorting = new List<int>();
    public int UniqueId;
    public DataSourceType DataSourceType;

    /// <summary>
    /// Copies SceneSorting into a new list.
    /// </summary>
    public GroupExtraData GetNew()
    {
        return new GroupExtraData()
        {
            UniqueId = UniqueId,
            SceneSorting = SceneSorting.ToList(),
            DataSourceType = DataSourceType
        };
    }
}
