using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LightHelper
{
    /// <summary>
    /// The box is centred on the light with side twice the range (a radius), so extents are range.
    /// Spot lights get the same box as point lights whatever their direction. Any other type throws.
    /// </summary>
    public static Bounds GetBounds(this Light light)
    {
        if (light.type == LightType.Point)
        {
            return new Bounds(light.transform.position, 2 * light.range * Vector3.one);
        }
        else if (light.type == LightType.Spot)
        {
            return new Bounds(light.transform.position, 2 * light.range * Vector3.one);
        }
        else
        {
            throw new NotImplementedException("Bound for directional light is not implemented");
        }
    }
}
