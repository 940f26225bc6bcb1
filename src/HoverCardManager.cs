/*
 * Lazily created scene-independent singleton that shows and hides an item hover card through the
 * menu stack.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;

public class HoverCardManager : MonoBehaviour{
	private static HoverCardManager _instance;

	[Inject]
	IMenuStack MenuStack;

	[SerializeField]
	string _hoverCardPrefabPath = "Menus/ItemHoverCard";

	private static HoverCardManager Instance{
		get{
			if(_instance == null){
				// Reuses a manager already in the scene. Otherwise it creates one and injects it
				// from the project container, so MenuStack gets filled.
				_instance = FindObjectOfType<HoverCardManager>();
				
				if(_instance == null){
					GameObject obj = new GameObject("HoverCardManager");
					_instance = obj.AddComponent<HoverCardManager>();
					ProjectContext.Instance.Container.Inject(_instance);
				}
				
				DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;
		}
	}

	public static void ShowCard(IItem item){
		Instance.ShowCard_Internal (item);
	}

	public static void HideCard(){
		Instance.HideCard_Internal ();
	}

	void ShowCard_Internal(IItem item){
		// Replaces the current menu rather than pushing onto it, so repeated hovers swap cards.
		// The item goes to the menu under the "item" key.
		MenuStack.ReplaceMenu (_hoverCardPrefabPath, new Dictionary<string, object>() { { "item", item } });
	}

	void HideCard_Internal(){
		MenuStack.PopMenu (false);
	}
}
