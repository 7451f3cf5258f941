/*
 * Holds a private Animator reference and defines no behaviour of its own.
 */
using UnityEngine;

public class ToadAttack : MonoBehaviour
{

    private Animator attackAnim;
}
