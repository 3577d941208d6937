using UnityEngine;

[ExecuteInEditMode]
public class SetLight : MonoBehaviour
{
    public Transform FakeLight;
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // w is 0 so the value is a direction; negating makes it point toward the light rather than
        // along its forward.
        Vector4 VecFake = new Vector4(FakeLight.forward.x, FakeLight.forward.y, FakeLight.forward.z, 0);
        VecFake.Normalize();
        VecFake *= -1;
        // Sets the shared material, so every renderer using it gets the same light direction.
        GetComponent<Renderer>().sharedMaterial.SetVector("_FakeLightDir", VecFake);
    }
}
