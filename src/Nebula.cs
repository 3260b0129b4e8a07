/*
 * Keeps a nebula backdrop behind the player's ship and feeds the ship position to the nebula
 * material as a parallax offset. Update first looks up a tagged player that owns a ship, then
 * moves the backdrop each frame and writes _PlayerPos from the position, scale, _Tiling and
 * _Parralax. The material's parameters can also be filled with random values within fixed ranges,
 * or with explicit values.
 */
using UnityEngine;

public class Nebula : MonoBehaviour
{
    public Material _Shader;
    public PlayerControl player;
    public Transform tempPlayer;
    private void Start()
    {
        _tiling = _Shader.GetFloat("_Tiling");
    }

    private void Update()
    {
        // _Tiling is read again every frame while the cached value is still zero, because it
        // divides the offset below.
        if (_tiling == 0) _tiling = _Shader.GetFloat("_Tiling");
        if(player == null)
        {
            GameObject[] player_list = GameObject.FindGameObjectsWithTag("Player");
            // Every object tagged Player must carry a PlayerControl, or GetComponent returns null
            // and reading PlayerShip throws; when several players have a ship, the last one found
            // wins.
            foreach(GameObject g in player_list) if(g.GetComponent<PlayerControl>().PlayerShip != null) player = g.GetComponent<PlayerControl>();
        }
        else
        {
            if(player.PlayerShip == null)
            {
                return;
            }
            // The extra 50 on z places the backdrop behind the ship along the camera's view axis.
            transform.position = player.PlayerShip.transform.position + new Vector3(0, 0, 50);
            // Converting to Vector2 drops z; for a position of (100, 50), scale 10, tiling 20 and
            // parallax 1.5 the offset is (100/10/20*1.5, 50/10/20*1.5) = (0.75, 0.375).
            Vector2 offset = transform.position / transform.lossyScale.x / _tiling * _Shader.GetFloat("_Parralax");
            _Shader.SetVector("_PlayerPos", offset);
        }
    }

    private readonly float minTilingRange = 20f;
    private readonly float maxTilingRange = 40f;
    private readonly float minParralax = 1.2f;
    private readonly float maxParralax = 1.6f;
    private readonly float minScale = 8f;
    private readonly float maxScale = 20f;
    private readonly float secondMinParralax = 1.6f;
    private readonly float secondMaxParralax = 2.5f;
    private readonly float secondMinTiling = 20f;
    private readonly float secondMaxTiling = 40f;
    private readonly float secondMinScale = .2f;
    private readonly float secondMaxScale = .8f;
    private float _tiling = 0f;

    private void GetRandomNebula()
    {
        _Shader.SetVector("_Seed", new Vector2(Random.Range(float.NegativeInfinity, float.PositiveInfinity), Random.Range(float.NegativeInfinity, float.PositiveInfinity)));
        _Shader.SetFloat("_Tiling", Random.Range(minTilingRange, maxTilingRange));
        _Shader.SetFloat("_Parralax", Random.Range(minParralax, maxParralax));
        _Shader.SetFloat("_Scale", Random.Range(minScale, maxScale));
        _Shader.SetFloat("_SecondTiling", Random.Range(secondMinTiling, secondMaxTiling));
        _Shader.SetFloat("_SecondParralax", Random.Range(secondMinParralax, secondMaxParralax));
        _Shader.SetFloat("_SecondScale", Random.Range(secondMinScale, secondMaxScale));
        float alpha = Random.value;
        // Alpha is kept only above 0.5, so roughly half the nebulas get a fully transparent second
        // colour.
        alpha = alpha > .5f ? alpha : 0f;
        _Shader.SetColor("_Color1", new Color(Random.value, Random.value, Random.value));
        _Shader.SetColor("_Color2", new Color(Random.value, Random.value, Random.value, alpha));
    }

    private void SetNebula(Vector2 _Seed, float _Tiling, float _Parralax, float _Scale, float _SecondTiling, float _SecondParralax, float _SecondScale, Color _Color1, Color _Color2)
    {
        _Shader.SetVector("_Seed", _Seed);
        _Shader.SetFloat("_Tiling", _Tiling);
        _Shader.SetFloat("_Parralax", _Parralax);
        _Shader.SetFloat("_Scale", _Scale);
        _Shader.SetFloat("_SecondTiling", _SecondTiling);
        _Shader.SetFloat("_SecondParralax", _SecondParralax);
        _Shader.SetFloat("_SecondScale", _SecondScale);
        _Shader.SetColor("_Color1", _Color1);
        _Shader.SetColor("_Color2", _Color2);
    }

}
