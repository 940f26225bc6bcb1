using UnityEngine;

/// <summary>
/// Marks the inbox popup, which InboxManager closes when a reward chest is about to open.
/// </summary>
public class InboxPopupController : MonoBehaviour
{
}
