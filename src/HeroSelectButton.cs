/*
 * One hero button in the select grid, set up by HeroSelectController.Refresh through the three
 * setters. A first press greys all buttons via the controller and then selects this one, which
 * reports its hero id with SetActiveHero; pressing the already selected button opens the info
 * panel instead.
 */
using UnityEngine;

public class HeroSelectButton : MonoBehaviour
{
	[SerializeField] UnityEngine.UI.Image _heroImage;
	[SerializeField] GameObject _heroShadow;
	[SerializeField] private Tooltip _tooltip;

	private HeroSelectController _heroSelectController { get; set; }
	private ButtonClickEffect _buttonClickEffect;
	private float _deselectedScale { get; set; }
	private string _heroId { get; set; }
	private bool _isSelected { get; set; }

	public void SetHeroSelect( HeroSelectController controller )
	{
		_heroSelectController = controller;
		_buttonClickEffect = GetComponent<ButtonClickEffect>();
	}

	public void SetHeroId( string id )
	{
		_heroId = id;
	}

	public void SetDeselectedScale( float scale )
	{
		_deselectedScale = scale;
	}

	public void onPressed()
	{
		if ( _heroSelectController )
		{
			if( _isSelected )
			{
				_heroSelectController.SwapToInfo();
			}
			else
			{
				_heroSelectController.UnselectAllButtons();
				this.select();
			}

		}
	}

	/// <summary>
	/// Needs SetHeroSelect to have run first, since the controller is used here without a check. A
	/// selected button is white at scale 1 with no shadow.
	/// </summary>
	public void select()
	{
		if( _buttonClickEffect )
		{
			_buttonClickEffect.setOriginalScale( 1 );
		}

		_heroSelectController.SetActiveHero( _heroId );
		_heroImage.color = Color.white;
		gameObject.transform.localScale = Vector3.one;

		_heroShadow.SetActive( false );
		_isSelected = true;

		if( _tooltip )
		{
			_tooltip.Show();
		}
	}

	public void onUnselected()
	{
		if( _buttonClickEffect )
		{
			_buttonClickEffect.setOriginalScale( _deselectedScale );
		}

		_isSelected = false;

		// Unselected buttons are tinted 0.85 grey, shrunk to the deselected scale and shadowed.
		_heroImage.color = new Color( 0.85f, 0.85f, 0.85f );
		gameObject.transform.SetLocalScale( _deselectedScale );

		_heroShadow.SetActive( true );
	}
}
