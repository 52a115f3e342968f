/*
 * Sets the contract that line markers build on OtomatikBoyut: place endpoints from marker data,
 * recolour, toggle selection, and shift all points by an offset.
 */
using UnityEngine;

public abstract class CizgiBase : OtomatikBoyut
{
    public abstract CizgiBase UpdateLine(Vector3 originatedStartPoint, Vector3 originatedEndPoint, MapMarkerData mapMarkerData);

    public abstract void rengiGuncelle(Color renk);

    public abstract void sec_birak(bool deger);

    public abstract void Fix(Vector3 offset);
}
