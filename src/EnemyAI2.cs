/*
 * A MonoBehaviour with no members, so attaching it adds nothing.
 */
using FishNet.Object;
using UnityEngine;

public class EnemyAI2 : MonoBehaviour
{

}
