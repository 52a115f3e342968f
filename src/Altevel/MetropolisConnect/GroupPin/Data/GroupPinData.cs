/*
 * Holds one group of pin instances that are drawn with one material, together with the color and
 * icon that group uses.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.GroupPin.Data
{
    public struct GroupPinData
    {
        public int Id;
        public Pin[] Pins;
        public Color Color;
        public IconData IconData;
        public Material Material;
        public System.IDisposable[] Disposables;

        /// <summary>
        /// Equality and hash use Id alone, so List.Remove and comparisons match a group by Id
        /// whatever its other fields hold.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            return Id == ((GroupPinData)obj).Id;
        }

        public bool Equals(GroupPinData pin)
        {
            return Id == pin.Id;
        }
    }
}
