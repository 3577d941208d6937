/*
 * Converts between screen pixels and an NGUI root's virtual units, scaled so that the virtual
 * height equals the root's activeHeight.
 */
using UnityEngine;

public class NGUIScreenSize {

    public static NGUIDisplaySize GetSize(UIRoot Root)
    {
        // With activeHeight 720 on a 1920x1080 screen the ratio is about 0.667, giving a size of
        // 1280x720.
        float ratio = ((float)Root.activeHeight) /((float) Screen.height);
        return new NGUIDisplaySize
        {
            width = Mathf.CeilToInt(Screen.width * ratio),
            height = Mathf.CeilToInt(Screen.height * ratio)
        };
    }

    public static Vector3 WorldToScreenPoint(UIRoot Root, Camera Cam,Vector3 WorldPoint)
    {
        Vector3 Output;
    
        var size=GetSize(Root);
        // Pixel coordinates are remapped from the screen range to a range centered on zero of the
        // virtual size, and depth is dropped.
        var temp = Cam.WorldToScreenPoint(WorldPoint);
        Output.x =  MathHelper.ToNewRange(temp.x, 0, Screen.width, - size.width / 2, size.width / 2)  ;
        Output.y = MathHelper.ToNewRange(temp.y, 0, Screen.height, -size.height / 2, size.height / 2);
        Output.z = 0;
        return Output;
    }

}
