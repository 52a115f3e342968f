/*
 * The Here server families: base, aerial and traffic.
 */
namespace HereMapProvider
{
    public enum MapServer { Base, Aerial, Traffic }
}
