/*
 * Holds a settable RewardMessage for one events message entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public interface IEventsMessageEntry
{
	RewardMessage Message {get; set;}
}
