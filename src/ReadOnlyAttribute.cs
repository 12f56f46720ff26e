/*
 * Marker that ReadOnlyDrawer picks up to draw a field greyed out and uneditable in the Inspector.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
    public ReadOnlyAttribute()
    {
    }
}
