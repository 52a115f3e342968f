/*
 * Keeps an inspector-filled list of GroupTextureData and returns an entry by index. The index must
 * lie within the list, or List<T> throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;
using Altevel.MetropolisConnect.GroupPin.Data;

namespace Altevel.MetropolisConnect.GroupPin
{
    public class GroupPinBackwardCompatibility : MonoBehaviour
    {
        [SerializeField]
        private List<GroupTextureData> _groupTextureDatas = new List<GroupTextureData>();

        public GroupTextureData GetTextureData(int index)
        {
            return _groupTextureDatas[index];
        }
    }
}
