/*
 * Exposes card view state; CardIconOverride and CardCount are write-only.
 */
using UnityEngine.UI;

public interface ICardController {
bool UpdateDisabled { get; set; }
bool CardIconOverride { set; }
string CardId { get; set; }
int CardCount { set; }
Image CardLevelBackground { get; }
Image LevelIcon { get; }
}
