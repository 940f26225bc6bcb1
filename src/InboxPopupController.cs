// Stand-in for the game's InboxPopupController, which the first commit lacks: InboxManager only looks for it on the current menu.
using UnityEngine;

/// <summary>
/// Marks the inbox popup, which InboxManager closes when a reward chest is about to open.
/// </summary>
public class InboxPopupController : MonoBehaviour
{
}
