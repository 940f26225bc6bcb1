/*
 * Turns a name into the int hash that Animator uses to look up states and parameters.
 */
using UnityEngine;

public class DiAnimator : IAnimator
{
    public DiAnimator() { }
    public int StringToHash(string name)
    {
        return Animator.StringToHash(name);
    }
}
