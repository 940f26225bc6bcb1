/*
 * Sends the configured message up the transform hierarchy whenever the Toggle on the same object
 * turns on; turning it off sends nothing, and an empty message only logs a warning.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace TransformMessaging
{
	[RequireComponent(typeof(Toggle))]
	public class ToggleMessageSender : MonoBehaviour
	{
		[SerializeField]
		private string _message;

		public string Message {
			get {
				return _message;	
			}
		}

		[Zenject.Inject]
		void OnInject ()
		{
			if (string.IsNullOrEmpty (Message)) {
				Debug.LogWarning ("Missing ButtonMessageSender message", this);
				return;
			}
			var toggle = this.RequireComponent<Toggle> ();
			toggle.OnValueChangedAsObservable ().Subscribe (isOn => {
				if (isOn)
					this.transform.Send (Message);
			});
		}
	}
}
