/*
 * Draws a beam from its parent object to a target. AddBeamType attaches and sizes the beam mesh
 * once, Update re-aims and stretches it each frame while a target exists, and Start begins a timer
 * that calls the inherited DischargeDeath after ten seconds.
 */
using System.Collections;
using UnityEngine;

public class BeamDischarge : DischargeParent
{
    public Vector2 hitPosition { get; set; }
    public float beamDistance { get; set; }
    public GameObject BeamAnim { get; set; }
    public float beamWidth { get; set; }

    void Start()
    {
        StartCoroutine(DischargeDeathTimer(10f));
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            Vector2 vec = target.transform.position - parent.transform.position;
            // Atan2 measures from the x axis, so subtracting 90 degrees turns the local up axis
            // toward the target.
            float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg - 90;

            transform.rotation = Quaternion.Euler(0f, 0f, angle);
            // A target 3 units away gives y scale 30 and y offset 15, which centres the stretched
            // mesh halfway along its length.
            BeamAnim.transform.localScale = new Vector3(2, Mathf.Max(vec.magnitude, 0.1f) * 10, 1);
            BeamAnim.transform.localPosition = new Vector3(0, (vec.magnitude * 10) / 2, 1);
        }

    }
    public int miss = 0;

    public void AddBeamType(GameObject beam)
    {
        BeamAnim = beam;
        BeamAnim.SetActive(false);
        BeamAnim.transform.parent = transform;
        Vector2 vec;
        // Without a target, the beam points along local up for the full range.
        if (target != null)
            vec = new Vector2(target.transform.position.x, target.transform.position.y) - new Vector2(parent.transform.position.x, parent.transform.position.y);
        else
            vec = new Vector2(0, range);

        BeamAnim.transform.localScale = new Vector3(2, Mathf.Max(vec.magnitude, 0.1f) * 10, 1);
        BeamAnim.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        BeamAnim.transform.localPosition = new Vector3(0, (vec.magnitude * 10) / 2, 1);

        // Reading material gives this renderer its own instance, so beamWidth, which must be set
        // before this call, changes only this beam.
        Material mat = BeamAnim.GetComponent<MeshRenderer>().material;
        mat.SetFloat("_Width", beamWidth);
        BeamAnim.GetComponent<MeshRenderer>().material = mat;
        BeamAnim.SetActive(true);
    }

    // Timer coroutine
    public IEnumerator DischargeDeathTimer(float timerDuration)
    {
        yield return new WaitForSeconds(timerDuration);

        DischargeDeath();
    }
}
