/*
 * Keeps a starfield 200 units behind the main camera and passes its scaled position to the
 * renderer through a material property block each frame. SetOffset writes into the same block, so
 * it needs Start to have run first and takes effect on the next Update.
 */
using UnityEngine;

public class StarfieldProperty : MonoBehaviour
{
    // LEGACY STILL USED IN GAME SCENE
    public Material _Shader;
    MaterialPropertyBlock _propBlock;

    public ConnectionManager cMan;
    GameObject _camera;
    public float randomMult;
    private void Start()
    {
        _propBlock = new MaterialPropertyBlock();
        _camera = Camera.main.gameObject;
    }

    private void Update()
    {
        transform.position = _camera.transform.position + new Vector3(0,0,200);
        // The position is divided by the object's x scale and multiplied by the material's
        // _Density and randomMult.
        _propBlock.SetVector("_PlayerPos", transform.position / transform.lossyScale.x * _Shader.GetFloat("_Density") * randomMult);
        GetComponent<Renderer>().SetPropertyBlock(_propBlock);        
    }

    public void SetOffset(Vector2 _offset)
    {
        _propBlock.SetVector("_Offset", _offset);
    }
}
