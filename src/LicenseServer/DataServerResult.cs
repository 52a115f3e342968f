/*
 * Tells whether a custom data server or the default one applies.
 */
using UnityEngine;

namespace LicenseServer
{
public enum DataServerResult { Custom, Default }
}
