/*
 * Represents a store item tile: callers set its title and subtitle keys, image path and cost text,
 * toggle it, and observe clicks.
 */
using UniRx;

public interface IStoreItemPanel
{
	bool Enabled { get; set; }

	string TitleKey { set; }

	string SubTitleKey { set; }

	string ImagePath { set; }

	string Cost { set; }

	IObservable<Unit> OnClickAsObservable();
}
