/*
 * Holds a settable card id string.
 */
using UnityEngine;

public interface IDeckCardController
{
	string CardId { get; set; }
}
