/*
 * Names which network address of a data server applies: LAN, WAN or none.
 */
using UnityEngine;

namespace DataServer
{
public enum DataServerAddressType { LAN,WAN, None }
}
