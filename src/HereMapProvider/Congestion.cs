/*
 * The congestion setting for the Here provider: Default or undefined.
 */
namespace HereMapProvider
{
    public enum Congestion { Default, undefined }
}
