using UnityEngine;

/// <summary>
/// Binds a card view to the hero whose id is set here.
/// </summary>
public interface IHeroCardController {
	string HeroId { get; set; }
}
