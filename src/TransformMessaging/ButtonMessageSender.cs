/*
 * Each time the Button on the same object is clicked, sends the configured message up the
 * transform hierarchy; if no message is set, it only logs a warning and subscribes nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TransformMessaging;
using Zenject;
using UniRx;

namespace TransformMessaging
{
	[RequireComponent(typeof(Button))]
	public class ButtonMessageSender : MonoBehaviour
	{
		[SerializeField]
		private string _message;

		[Inject]
		void OnInject ()
		{
			if (string.IsNullOrEmpty (_message)) {
				Debug.LogWarning ("Missing ButtonMessageSender message", this);
				return;
			}
			var button = this.RequireComponent<Button> ();
			button.OnClickAsObservable ().Subscribe (_ => {
				this.transform.Send (_message);
			});
		}
	}
}
