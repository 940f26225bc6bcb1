// Stand-in for the Lutify colour-grading camera effect (a Unity asset): it holds the blend that is set; nothing is drawn.
using UnityEngine;

public class Lutify : MonoBehaviour
{
    public float Blend;
}
