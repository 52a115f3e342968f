/*
 * The result of comparing versions: no updates, or updates available.
 */
using UnityEngine;

namespace LicenseServer
{
    public enum VersionComparisonResult { NoUpdates, HasUpdates }
}
