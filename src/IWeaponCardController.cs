/// <summary>
/// A weapon card panel, set up from the id of the card it shows.
/// </summary>
public interface IWeaponCardController
{
	string WeaponCardId { set; }
}
