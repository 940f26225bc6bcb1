// The scenes of the build, in build order. Unity's scene assets are not in this repo: each builder creates only the root
// objects the game's code names and the serialized values its path reads (prefab file form, see PrefabFile), nothing
// visual. The Boot scene's name is never written in code; the others are named as the code loads them.
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// Holds the scene tree descriptions for the build, each written as a C# raw string literal in
    /// prefab file form and handed to Player.Build. Inside the JSON, each node has a name, optional
    /// components with serialized fields, and optional children. A "ref" value is a slash path from
    /// the scene root's children, such as "HeroSelectMenu/Info/Stats", so renaming or moving a node
    /// means updating every path that passes through it. A "type" next to a "ref" picks a component
    /// of that type on the target object. "resource" and "_Path" values name assets by path, and
    /// "active": false makes an object start inactive.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Registers four scenes with Player.RegisterScene, in this order: Boot,
        /// PreTutorialGameStateScene, FrontendGameStateScene, BattleGameStateScene. Program.Main
        /// calls this through Prepare before SceneManager.LoadScene(0), so any scene the game loads
        /// must already be registered by then. Each builder lambda discards its argument and
        /// returns whatever Player.Build makes from a fixed JSON text, so every build of a scene
        /// starts from the same description. A new scene needs a RegisterScene call here, under the
        /// exact name the game's code or a serialized "_Path" field uses to load it.
        /// </summary>
        public static void Register()
        {
            // The root object carries a Zenject SceneContext, a PermissionController and a
            // BootGameState component. BootGameState's _logos and _sublogos arrays each hold one
            // reference, to the Logo and Sublogo children, and both children carry a
            // UnityEngine.UI.Image. The "_Path" strings in _nextGameState and
            // _preTutorialGameState are the same names registered below for the front end and
            // pre-tutorial scenes. Renaming either RegisterScene call therefore means editing the
            // matching string here, or the boot state will ask for a scene that was never
            // registered.
            Player.RegisterScene("Boot", _ => Player.Build("""
                {
                  "name": "BootGameState",
                  "components": [
                    { "type": "Zenject.SceneContext" },
                    { "type": "PermissionController" },
                    {
                      "type": "BootGameState",
                      "fields": {
                        "_permissionController": { "ref": "" },
                        "_logos": [ { "ref": "Logo" } ], "_sublogos": [ { "ref": "Sublogo" } ], "_logoAudio": [ { "_Path": "" } ],
                        "_nextGameState": { "_Path": "FrontendGameStateScene" }, "_preTutorialGameState": { "_Path": "PreTutorialGameStateScene" }
                      }
                    }
                  ],
                  "children": [
                    { "name": "Logo", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                    { "name": "Sublogo", "components": [ { "type": "UnityEngine.UI.Image" } ] }
                  ]
                }
                """));

            // The root PreTutorialGameState points its HeroSelectController field at
            // HeroSelectMenu, which starts inactive. The grid has two hero cards built the same
            // way. Each card's HeroCardController._heroId equals the card's object name, each
            // Button's persistent onClick calls onPressed on the HeroSelectButton of the same
            // object, and each "Use" child sends "use_card". Cutout has an inactive child per
            // card, named after the card with "_cutout" added. A third hero should repeat all of
            // these parts. Some fields share a target: _grid and _heroSelectPanel both use Grid,
            // and _heroCutout and _heroCutoutShade both use Cutout.
            Player.RegisterScene("PreTutorialGameStateScene", _ => Player.Build("""
                {
                  "name": "PreTutorialGameState",
                  "components": [
                    { "type": "Zenject.SceneContext" },
                    { "type": "PreTutorialGameState", "fields": { "HeroSelectController": { "ref": "HeroSelectMenu" } } }
                  ],
                  "children": [
                    {
                      "name": "HeroSelectMenu", "active": false,
                      "components": [
                        {
                          "type": "HeroSelectController",
                          "fields": {
                            "_grid": { "ref": "HeroSelectMenu/Grid" }, "_heroSelectPanel": { "ref": "HeroSelectMenu/Grid" }, "_heroInfoPanel": { "ref": "HeroSelectMenu/Info" },
                            "_displayStatsPanel": { "ref": "HeroSelectMenu/Info/Stats" }, "_heroName": { "ref": "HeroSelectMenu/Name" }, "_levelText": { "ref": "HeroSelectMenu/Level" },
                            "_xpText": { "ref": "HeroSelectMenu/Xp" }, "_xpBar": { "ref": "HeroSelectMenu/XpBar" }, "_flavorText": { "ref": "HeroSelectMenu/Info/Flavor" }, "_heroCutout": { "ref": "HeroSelectMenu/Cutout" },
                            "_heroCutoutShade": { "ref": "HeroSelectMenu/Cutout" }, "_CloseButton": { "ref": "HeroSelectMenu/Close" }, "_heroButtonDeselectedScale": 0.9,
                            "_wldInfoBackdrop": { "ref": "HeroSelectMenu/WldBackdrop" }, "_spdInfoBackdrop": { "ref": "HeroSelectMenu/SpdBackdrop" },
                            "_dedInfoBackdrop": { "ref": "HeroSelectMenu/DedBackdrop" }
                          }
                        }
                      ],
                      "children": [
                        {
                          "name": "Grid", "components": [ { "type": "UnityEngine.RectTransform" } ],
                          "children": [
                            {
                              "name": "card_ded_damien",
                              "components": [
                                { "type": "UnityEngine.UI.Image" }, { "type": "HeroCardController", "fields": { "_heroId": "card_ded_damien", "_contents": { "ref": "HeroSelectMenu/Grid/card_ded_damien/Use" } } },
                                { "type": "HeroSelectButton", "fields": { "_heroImage": { "ref": "HeroSelectMenu/Grid/card_ded_damien" }, "_heroShadow": { "ref": "HeroSelectMenu/Grid/card_ded_damien/Shadow" }, "_tooltip": { "ref": "HeroSelectMenu/Grid/card_ded_damien/Use" } } },
                                { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "HeroSelectMenu/Grid/card_ded_damien", "type": "HeroSelectButton" }, "m_MethodName": "onPressed" } ] } } }
                              ],
                              "children": [
                                { "name": "Shadow" },
                                { "name": "Use", "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Button" }, { "type": "TransformMessaging.ButtonMessageSender", "fields": { "_message": "use_card" } }, { "type": "Tooltip", "fields": { "_staySelectedOnRelease": true } } ] }
                              ]
                            },
                            {
                              "name": "card_spd_vianna",
                              "components": [
                                { "type": "UnityEngine.UI.Image" }, { "type": "HeroCardController", "fields": { "_heroId": "card_spd_vianna", "_contents": { "ref": "HeroSelectMenu/Grid/card_spd_vianna/Use" } } },
                                { "type": "HeroSelectButton", "fields": { "_heroImage": { "ref": "HeroSelectMenu/Grid/card_spd_vianna" }, "_heroShadow": { "ref": "HeroSelectMenu/Grid/card_spd_vianna/Shadow" }, "_tooltip": { "ref": "HeroSelectMenu/Grid/card_spd_vianna/Use" } } },
                                { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "HeroSelectMenu/Grid/card_spd_vianna", "type": "HeroSelectButton" }, "m_MethodName": "onPressed" } ] } } }
                              ],
                              "children": [
                                { "name": "Shadow" },
                                { "name": "Use", "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Button" }, { "type": "TransformMessaging.ButtonMessageSender", "fields": { "_message": "use_card" } }, { "type": "Tooltip", "fields": { "_staySelectedOnRelease": true } } ] }
                              ]
                            }
                          ]
                        },
                        {
                          "name": "Info", "components": [ { "type": "UnityEngine.RectTransform" } ],
                          "children": [
                            {
                              "name": "Stats", "components": [ { "type": "DisplayStatsPanel_PreTut", "fields": { "_statPanels": [ { "ref": "HeroSelectMenu/Info/Stats/Stat0" } ] } } ],
                              "children": [
                                {
                                  "name": "Stat0", "components": [ { "type": "StatPanel", "fields": { "_label": { "ref": "HeroSelectMenu/Info/Stats/Stat0/Label" }, "_text": { "ref": "HeroSelectMenu/Info/Stats/Stat0/Text" } } } ],
                                  "children": [ { "name": "Label", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }, { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ]
                                }
                              ]
                            },
                            { "name": "Flavor", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                          ]
                        },
                        { "name": "Name", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                        { "name": "Level", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                        { "name": "Xp", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                        { "name": "XpBar", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                        { "name": "Cutout", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "card_ded_damien_cutout", "active": false }, { "name": "card_spd_vianna_cutout", "active": false } ] },
                        { "name": "WldBackdrop" }, { "name": "SpdBackdrop" }, { "name": "DedBackdrop" },
                        { "name": "Close", "components": [ { "type": "UnityEngine.UI.Button" }, { "type": "TransformMessaging.ButtonMessageSender", "fields": { "_message": "hero_select_close" } } ] }
                      ]
                    },
                    {
                      "name": "TooltipMessage",
                      "components": [
                        { "type": "UnityEngine.RectTransform" },
                        { "type": "IntroTipMessageController", "fields": { "_panel": { "ref": "TooltipMessage/Panel" }, "_glowTooltip": { "ref": "TooltipMessage/Panel" }, "_tmp": { "ref": "TooltipMessage/Text" } } }
                      ],
                      "children": [
                        { "name": "Panel", "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" } ] },
                        { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                      ]
                    }
                  ]
                }
                """));

            // Pages lists its five ChildObjects in this order: CashShop, Fortress, Fight, Decks,
            // Leaderboard. StartingScreen 2 therefore opens on Fight, which matches the Fight tab
            // being the one with m_IsOn true, and each tab's toggle calls GoToScreen0 to
            // GoToScreen4 in the same order. The Fortress tab also calls SetActive on the
            // Achievements GameObject. Under Leaderboard, LeaderboardPanelList holds only Board,
            // Contest and League, while News, Inbox and Rewards carry panels of their own. Chest0
            // and Chest1 differ only by _chestIndex 0 and 1, and EquippedCards holds eight
            // DeckCardPanel slots.
            Player.RegisterScene("FrontendGameStateScene", _ => Player.Build("""
                {
                  "name": "FrontEndGameState",
                  "components": [
                    { "type": "Zenject.SceneContext", "fields": { "_monoInstallers": [ { "ref": "", "type": "FrontEndGameStateInstaller" } ] } },
                    { "type": "FrontEndGameStateInstaller", "fields": { "_frontEndGameState": { "ref": "", "type": "FrontEndGameState" } } },
                    {
                      "type": "FrontEndGameState",
                      "fields": {
                        "_horizontalScrollSnap": { "ref": "Pages" }, "HorizonalScrollSnalCanvasGroup": { "ref": "Pages" },
                        "_chestAreaFull": { "ref": "ChestAreaFull" }, "_panelBlocker": { "ref": "PanelBlocker" }, "NetCont": { "ref": "NetworkController" },
                        "_cashShopPanelScrollRectEx": { "ref": "Pages/CashShop" }, "_cashShopContentPanel": { "ref": "Pages/CashShop/Content" },
                        "_hardCurrencyHeader": { "ref": "Pages/CashShop/Content/GemsHeader" }, "_softCurrencyHeader": { "ref": "Pages/CashShop/Content/GoldHeader" },
                        "_panelBlockerForChestOpen": { "ref": "ChestOpenBlocker" },
                        "_unreadMessagesContainer": { "ref": "Settings/Unread" }, "_unreadMessagesCount": { "ref": "Settings/Unread" }
                      }
                    }
                  ],
                  "children": [
                    {
                      "name": "Pages",
                      "components": [
                        {
                          "type": "HorizontalScrollSnap_Enhanced",
                          "fields": { "StartingScreen": 2, "Pagination": { "ref": "Tabs" }, "ChildObjects": [ { "ref": "Pages/CashShop" }, { "ref": "Pages/Fortress" }, { "ref": "Pages/Fight" }, { "ref": "Pages/Decks" }, { "ref": "Pages/Leaderboard" } ] }
                        },
                        { "type": "UnityEngine.CanvasGroup" }
                      ],
                      "children": [
                        {
                          "name": "CashShop",
                          "components": [
                            { "type": "UnityEngine.UI.Extensions.ScrollRectEx", "fields": { "content": { "ref": "Pages/CashShop/Content" } } },
                            { "type": "CashShopPanel", "fields": { "_chestPanels": [ { "ref": "Pages/CashShop/Content/Chest" } ], "_hardCurrencyPanels": [ { "ref": "Pages/CashShop/Content/Gems" } ], "_softCurrencyPanels": [ { "ref": "Pages/CashShop/Content/Gold" } ] } }
                          ],
                          "children": [
                            {
                              "name": "Content", "components": [ { "type": "UnityEngine.RectTransform" } ],
                              "children": [
                                { "name": "Chest", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/StoreItemPanel" } } } ] },
                                { "name": "GemsHeader", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                                { "name": "Gems", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/StoreItemPanel" } } } ] },
                                { "name": "GoldHeader", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                                { "name": "Gold", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/StoreItemPanel" } } } ] },
                                {
                                  "name": "AdReward",
                                  "components": [
                                    { "type": "UnityEngine.UI.Button" }, { "type": "UnityEngine.UI.Image" },
                                    { "type": "AdRewardButton", "fields": { "_rewardTag": "gems", "_availableImage": { "resource": "Content/UI/ad_available" }, "_unavailableImage": { "resource": "Content/UI/ad_unavailable" } } }
                                  ]
                                }
                              ]
                            }
                          ]
                        },
                        {
                          "name": "Fortress",
                          "children": [
                            {
                              "name": "Achievements",
                              "components": [ { "type": "AchievementsSubPanel" } ],
                              "children": [
                                {
                                  "name": "AchievementsboardScrollView",
                                  "children": [
                                    {
                                      "name": "Viewport",
                                      "children": [
                                        {
                                          "name": "Content",
                                          "children": [
                                            {
                                              "name": "ach_collect",
                                              "components": [
                                                { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "Pages/Fortress/Achievements", "type": "AchievementsSubPanel" }, "m_MethodName": "OnClick", "m_Argument": "ach_collect" } ] } } },
                                                { "type": "ButtonClickAudio", "fields": { "_audioBlock": { "_Path": "Audio/AudioBlocks/ui/ui_clickConfirm" } } }
                                              ],
                                              "children": [
                                                { "name": "Title", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                                { "name": "Description", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                                { "name": "Level", "children": [ { "name": "Filled0" }, { "name": "Empty0" }, { "name": "Filled1" }, { "name": "Empty1" }, { "name": "Filled2" }, { "name": "Empty2" }, { "name": "Filled3" }, { "name": "Empty3" }, { "name": "Filled4" }, { "name": "Empty4" } ] },
                                                { "name": "CounterText", "children": [ { "name": "CounterText", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                                                { "name": "CompleteToggle" },
                                                {
                                                  "name": "RewardInfo",
                                                  "children": [
                                                    { "name": "MedalAmount Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                                    { "name": "GemAmount Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                                                  ]
                                                },
                                                { "name": "Fill Area", "children": [ { "name": "Fill", "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                                                { "name": "FX_Placement", "children": [ { "name": "UI_Achievement_Fireworks", "components": [ { "type": "UnityEngine.ParticleSystem" } ] } ] }
                                              ]
                                            }
                                          ]
                                        }
                                      ]
                                    }
                                  ]
                                }
                              ]
                            }
                          ]
                        },
                        {
                          "name": "Fight",
                          "components": [
                            {
                              "type": "FrontendMainPanel",
                              "fields": {
                                "_battleButtonImage": { "ref": "Pages/Fight/BattleButton" }, "_parentObject": { "ref": "Pages/Fight" },
                                "_loadingVeil": { "ref": "Pages/Fight/BattleButton" }, "_FindBattleMenu": { "_Path": "Menus/BattleIntroMenu" }
                              }
                            }
                          ],
                          "children": [
                            { "name": "BattleButton", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                            {
                              "name": "Quests",
                              "components": [
                                { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "Pages/Fight", "type": "FrontendMainPanel" }, "m_MethodName": "ShowQuestBox" } ] } } },
                                { "type": "ButtonClickAudio_Confirm" }
                              ]
                            },
                            {
                              "name": "TokenChest",
                              "components": [
                                { "type": "UnityEngine.UI.Button" }, { "type": "UnityEngine.UI.Image" },
                                {
                                  "type": "PlayerChestTokens",
                                  "fields": {
                                    "_buttonImage": { "ref": "Pages/Fight/TokenChest" }, "_image": { "ref": "Pages/Fight/TokenChest/Fill" }, "_text": { "ref": "Pages/Fight/TokenChest/Text" },
                                    "_button": { "ref": "Pages/Fight/TokenChest" }, "_onImageSource": { "resource": "Content/UI/chest_token_on" }, "_offImageSource": { "resource": "Content/UI/chest_token_off" }
                                  }
                                }
                              ],
                              "children": [ { "name": "Fill", "components": [ { "type": "UnityEngine.UI.Image" } ] }, { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ]
                            },
                            {
                              "name": "Chest0",
                              "components": [
                                { "type": "UnityEngine.UI.Button" }, { "type": "UnityEngine.UI.Image" }, { "type": "AnimationPeriodicPlayback" },
                                {
                                  "type": "PlayerLockedChest",
                                  "fields": {
                                    "_chestIndex": 0, "_button": { "ref": "Pages/Fight/Chest0" }, "_chestIcon": { "ref": "Pages/Fight/Chest0/Icon" }, "_medalLevel": { "ref": "Pages/Fight/Chest0/Level/Text" },
                                    "_medalLevelParent": { "ref": "Pages/Fight/Chest0/Level" }, "_emptyParent": { "ref": "Pages/Fight/Chest0/Empty" }, "_lockedChestParent": { "ref": "Pages/Fight/Chest0/Locked" },
                                    "_openChestParent": { "ref": "Pages/Fight/Chest0/Open" }, "_inProgressChestParent": { "ref": "Pages/Fight/Chest0/InProgress" }, "_stateBackgroundImage": { "ref": "Pages/Fight/Chest0" }
                                  }
                                }
                              ],
                              "children": [
                                { "name": "Icon", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                                { "name": "Level", "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                                { "name": "Empty" }, { "name": "Locked" }, { "name": "Open" }, { "name": "InProgress" }
                              ]
                            },
                            {
                              "name": "Chest1",
                              "components": [
                                { "type": "UnityEngine.UI.Button" }, { "type": "UnityEngine.UI.Image" }, { "type": "AnimationPeriodicPlayback" },
                                {
                                  "type": "PlayerLockedChest",
                                  "fields": {
                                    "_chestIndex": 1, "_button": { "ref": "Pages/Fight/Chest1" }, "_chestIcon": { "ref": "Pages/Fight/Chest1/Icon" }, "_medalLevel": { "ref": "Pages/Fight/Chest1/Level/Text" },
                                    "_medalLevelParent": { "ref": "Pages/Fight/Chest1/Level" }, "_emptyParent": { "ref": "Pages/Fight/Chest1/Empty" }, "_lockedChestParent": { "ref": "Pages/Fight/Chest1/Locked" },
                                    "_openChestParent": { "ref": "Pages/Fight/Chest1/Open" }, "_inProgressChestParent": { "ref": "Pages/Fight/Chest1/InProgress" }, "_stateBackgroundImage": { "ref": "Pages/Fight/Chest1" }
                                  }
                                }
                              ],
                              "children": [
                                { "name": "Icon", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                                { "name": "Level", "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                                { "name": "Empty" }, { "name": "Locked" }, { "name": "Open" }, { "name": "InProgress" }
                              ]
                            }
                          ]
                        },
                        {
                          "name": "Decks",
                          "components": [
                            {
                              "type": "DeckPanel",
                              "fields": {
                                "_availableCardsContentParent": { "ref": "Pages/Decks/Available" }, "_notFoundCardsHeader": { "ref": "Pages/Decks/NotFound" },
                                "_notFoundCardsContentParent": { "ref": "Pages/Decks/NotFound" }, "_notFoundCardsBottom": { "ref": "Pages/Decks/NotFound" },
                                "_comingSoonCardsHeader": { "ref": "Pages/Decks/ComingSoon" }, "_comingSoonCardsContentParent": { "ref": "Pages/Decks/ComingSoon" },
                                "_comingSoonCardsBottom": { "ref": "Pages/Decks/ComingSoon" }, "_heroNameText": { "ref": "Pages/Decks/Hero/Name" }
                              }
                            }
                          ],
                          "children": [
                            {
                              "name": "Hero", "components": [ { "type": "UnityEngine.UI.Button" }, { "type": "TransformMessaging.ButtonMessageSender", "fields": { "_message": "select_hero" } } ],
                              "children": [ { "name": "Name", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ]
                            },
                            {
                              "name": "EquippedCards",
                              "components": [
                                {
                                  "type": "EquippedCardsPanel",
                                  "fields": {
                                    "_deckCards": [
                                      { "ref": "Pages/Decks/EquippedCards/Slot0" }, { "ref": "Pages/Decks/EquippedCards/Slot1" }, { "ref": "Pages/Decks/EquippedCards/Slot2" }, { "ref": "Pages/Decks/EquippedCards/Slot3" },
                                      { "ref": "Pages/Decks/EquippedCards/Slot4" }, { "ref": "Pages/Decks/EquippedCards/Slot5" }, { "ref": "Pages/Decks/EquippedCards/Slot6" }, { "ref": "Pages/Decks/EquippedCards/Slot7" }
                                    ]
                                  }
                                }
                              ],
                              "children": [
                                { "name": "Slot0", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot1", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot2", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot3", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot4", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot5", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot6", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] },
                                { "name": "Slot7", "components": [ { "type": "PrefabReference", "fields": { "_prefab": { "resource": "Panels/DeckCardPanel" } } } ] }
                              ]
                            },
                            { "name": "Available", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                            { "name": "NotFound", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                            { "name": "ComingSoon", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                            { "name": "SelectWeapon", "components": [ { "type": "UnityEngine.UI.Button" }, { "type": "TransformMessaging.ButtonMessageSender", "fields": { "_message": "select_weapon" } } ] }
                          ]
                        },
                        {
                          "name": "Leaderboard",
                          "components": [
                            {
                              "type": "LeaderboardPanelList",
                              "fields": { "_leadeboardList": [ { "ref": "Pages/Leaderboard/Board" }, { "ref": "Pages/Leaderboard/Contest" }, { "ref": "Pages/Leaderboard/League" } ] }
                            }
                          ],
                          "children": [
                            {
                              "name": "Board",
                              "components": [
                                { "type": "UnityEngine.UI.ScrollRect" },
                                {
                                  "type": "LeaderboardPanel",
                                  "fields": {
                                    "_entryPrefab": { "_Path": "Panels/LeaderboardEntryPanel" },
                                    "_leaderboardScrollRect": { "ref": "Pages/Leaderboard/Board" },
                                    "_tableView": { "ref": "Pages/Leaderboard/Board/Table" }
                                  }
                                }
                              ],
                              "children": [
                                { "name": "Table", "components": [ { "type": "Tacticsoft.TableView" } ] },
                                {
                                  "name": "Player",
                                  "components": [ { "type": "UnityEngine.UI.Toggle" }, { "type": "TransformMessaging.ToggleMessageSender", "fields": { "_message": "show_player" } } ]
                                },
                                {
                                  "name": "World",
                                  "components": [ { "type": "UnityEngine.UI.Toggle" }, { "type": "TransformMessaging.ToggleMessageSender", "fields": { "_message": "show_world" } } ]
                                },
                                {
                                  "name": "Region",
                                  "components": [ { "type": "UnityEngine.UI.Toggle" }, { "type": "TransformMessaging.ToggleMessageSender", "fields": { "_message": "show_region" } } ]
                                }
                              ]
                            },
                            {
                              "name": "Contest",
                              "components": [
                                { "type": "UnityEngine.UI.ScrollRect" },
                                {
                                  "type": "EventsPanel",
                                  "fields": {
                                    "_cover": { "ref": "Pages/Leaderboard/Contest/Cover" },
                                    "_coverTitle": { "ref": "Pages/Leaderboard/Contest/Cover/Title" },
                                    "_coverClock": { "ref": "Pages/Leaderboard/Contest/Cover/ClockFrame/Clock" },
                                    "_coverClockHand": { "ref": "Pages/Leaderboard/Contest/Cover/Hand" },
                                    "_coverClockText": { "ref": "Pages/Leaderboard/Contest/Cover/ClockText" },
                                    "_nameText": { "ref": "Pages/Leaderboard/Contest/Name" },
                                    "_timerText": { "ref": "Pages/Leaderboard/Contest/Timer" },
                                    "_endedText": { "ref": "Pages/Leaderboard/Contest/Ended" },
                                    "_showInfoButton": { "ref": "Pages/Leaderboard/Contest/Info" },
                                    "_entryPrefab": { "_Path": "Panels/LeaderboardEntryPanel" },
                                    "_leaderboardScrollRect": { "ref": "Pages/Leaderboard/Contest" },
                                    "_tableView": { "ref": "Pages/Leaderboard/Contest/Table" }
                                  }
                                }
                              ],
                              "children": [
                                {
                                  "name": "Cover", "active": false,
                                  "children": [
                                    { "name": "Title", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                    { "name": "ClockFrame", "children": [ { "name": "Clock", "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                                    { "name": "Hand", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                                    { "name": "ClockText", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                                  ]
                                },
                                { "name": "Name", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                { "name": "Timer", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                {
                                  "name": "Ended", "active": false, "components": [ { "type": "TMPro.TextMeshProUGUI" } ],
                                  "children": [
                                    {
                                      "name": "Claim",
                                      "components": [
                                        { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "Pages/Leaderboard/Contest", "type": "EventsPanel" }, "m_MethodName": "ClaimRewards" } ] } } },
                                        { "type": "ButtonClickAudio_Confirm" }
                                      ]
                                    }
                                  ]
                                },
                                { "name": "Info", "components": [ { "type": "UnityEngine.UI.Button" } ] },
                                { "name": "Table", "components": [ { "type": "Tacticsoft.TableView" } ] }
                              ]
                            },
                            {
                              "name": "News",
                              "components": [
                                {
                                  "type": "EventPanel",
                                  "fields": {
                                    "_eventPanelHeader": { "ref": "Pages/Leaderboard/News/Header" },
                                    "_eventPanelBody": { "ref": "Pages/Leaderboard/News/Body" },
                                    "_contestEntryPanel": { "ref": "Pages/Leaderboard/News/Body/Contest" },
                                    "_newsEntryLink": { "_Path": "Panels/NewsEntry" },
                                    "_newsSeparatorTopLink": { "_Path": "" },
                                    "_newsSeparatorLink": { "_Path": "" },
                                    "_newsBottomLink": { "_Path": "" },
                                    "_newsContent": { "ref": "Pages/Leaderboard/News/Content" }
                                  }
                                }
                              ],
                              "children": [
                                { "name": "Header" },
                                {
                                  "name": "Body",
                                  "children": [
                                    {
                                      "name": "Contest",
                                      "components": [
                                        {
                                          "type": "ContestEntryPanel",
                                          "fields": {
                                            "_titleTopTitleText": { "ref": "Pages/Leaderboard/News/Body/Contest/Title" }, "_titleTopDescText": { "ref": "Pages/Leaderboard/News/Body/Contest/Description" },
                                            "_timerText": { "ref": "Pages/Leaderboard/News/Body/Contest/Timer" }, "_joinButton": { "ref": "Pages/Leaderboard/News/Body/Contest/Join" },
                                            "_detailsButton": { "ref": "Pages/Leaderboard/News/Body/Contest/Details" }
                                          }
                                        }
                                      ],
                                      "children": [
                                        { "name": "Title", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                        { "name": "Description", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                        { "name": "Timer", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                        { "name": "Join", "components": [ { "type": "UnityEngine.UI.Button" }, { "type": "ButtonClickAudio_Confirm" } ] },
                                        { "name": "Details", "components": [ { "type": "UnityEngine.UI.Button" }, { "type": "ButtonClickAudio_Confirm" } ] }
                                      ]
                                    }
                                  ]
                                },
                                { "name": "Content" }
                              ]
                            },
                            {
                              "name": "League",
                              "components": [
                                { "type": "UnityEngine.UI.ScrollRect" },
                                { "type": "TransformMessaging.ObservableListener" },
                                {
                                  "type": "LeaguesPanel",
                                  "fields": {
                                    "_cover": { "ref": "Pages/Leaderboard/League/Cover" },
                                    "_coverTitle": { "ref": "Pages/Leaderboard/League/Cover/Title" },
                                    "_coverClock": { "ref": "Pages/Leaderboard/League/Cover/ClockFrame/Clock" },
                                    "_coverClockHand": { "ref": "Pages/Leaderboard/League/Cover/Hand" },
                                    "_coverClockText": { "ref": "Pages/Leaderboard/League/Cover/ClockText" },
                                    "_nameText": { "ref": "Pages/Leaderboard/League/Name" },
                                    "_timerText": { "ref": "Pages/Leaderboard/League/Timer" },
                                    "_descriptionText": { "ref": "Pages/Leaderboard/League/Description" },
                                    "_priceText": { "ref": "Pages/Leaderboard/League/Price" },
                                    "_showInfoButton": { "ref": "Pages/Leaderboard/League/Info" },
                                    "_startParticipation": { "ref": "Pages/Leaderboard/League/Join" },
                                    "_startParticipationImage": { "ref": "Pages/Leaderboard/League/Join" },
                                    "_entryPrefab": { "_Path": "Panels/LeaderboardEntryPanel" },
                                    "_leaderboardScrollRect": { "ref": "Pages/Leaderboard/League" },
                                    "_tableView": { "ref": "Pages/Leaderboard/League/Table" }
                                  }
                                }
                              ],
                              "children": [
                                {
                                  "name": "Cover", "active": false,
                                  "children": [
                                    { "name": "Title", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                    { "name": "ClockFrame", "children": [ { "name": "Clock", "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                                    { "name": "Hand", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                                    { "name": "ClockText", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                                  ]
                                },
                                { "name": "Name", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                { "name": "Timer", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                { "name": "Description", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                { "name": "Price", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                                { "name": "Info", "components": [ { "type": "UnityEngine.UI.Button" } ] },
                                { "name": "Join", "components": [ { "type": "UnityEngine.UI.Button" }, { "type": "UnityEngine.UI.Image" } ] },
                                { "name": "Table", "components": [ { "type": "Tacticsoft.TableView" } ] }
                              ]
                            },
                            {
                              "name": "Inbox",
                              "components": [
                                { "type": "UnityEngine.UI.ScrollRect" },
                                { "type": "TransformMessaging.ObservableListener" },
                                {
                                  "type": "InfoInboxPanel",
                                  "fields": {
                                    "_entryPrefab": { "_Path": "Panels/InfoMessageEntry" },
                                    "_scrollRect": { "ref": "Pages/Leaderboard/Inbox" },
                                    "_tableView": { "ref": "Pages/Leaderboard/Inbox/Table" }
                                  }
                                }
                              ],
                              "children": [ { "name": "Table", "components": [ { "type": "Tacticsoft.TableView" } ] } ]
                            },
                            {
                              "name": "Rewards",
                              "components": [
                                { "type": "UnityEngine.UI.ScrollRect" },
                                { "type": "TransformMessaging.ObservableListener" },
                                {
                                  "type": "EventRewardsPanel",
                                  "fields": {
                                    "_entryPrefab": { "_Path": "Panels/EventMessageEntry" },
                                    "_scrollRect": { "ref": "Pages/Leaderboard/Rewards" },
                                    "_tableView": { "ref": "Pages/Leaderboard/Rewards/Table" }
                                  }
                                }
                              ],
                              "children": [ { "name": "Table", "components": [ { "type": "Tacticsoft.TableView" } ] } ]
                            }
                          ]
                        }
                      ]
                    },
                    {
                      "name": "Hud", "components": [ { "type": "FrontEndHudUI", "fields": { "_heroImage": { "ref": "Hud/Hero" } } } ],
                      "children": [
                        { "name": "Hero", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                        { "name": "Level", "components": [ { "type": "PlayerLevel" } ], "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                        { "name": "Trophies", "components": [ { "type": "TMPro.TextMeshProUGUI" }, { "type": "PlayerTrophies" } ] },
                        { "name": "MedalLevel", "components": [ { "type": "TMPro.TextMeshProUGUI" }, { "type": "PlayerMedalLevel" } ] },
                        { "name": "Gems", "components": [ { "type": "TMPro.TextMeshProUGUI" }, { "type": "PlayerHardCurrency", "fields": { "_burstPrefab": { "resource": "Content/UI/CoinBurst" } } } ] },
                        {
                          "name": "XP", "components": [ { "type": "TMPro.TextMeshProUGUI" }, { "type": "PlayerXP", "fields": { "_xpBurstPrefab": { "resource": "Content/UI/CoinBurst" }, "_fillImage": { "ref": "Hud/XP/Fill" } } } ],
                          "children": [ { "name": "Fill", "components": [ { "type": "UnityEngine.UI.Image" } ] } ]
                        },
                        { "name": "Gold", "components": [ { "type": "TMPro.TextMeshProUGUI" }, { "type": "PlayerSoftCurrency", "fields": { "_coinBurstPrefab": { "resource": "Content/UI/CoinBurst" } } } ] }
                      ]
                    },
                    {
                      "name": "Settings",
                      "components": [
                        { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "", "type": "FrontEndGameState" }, "m_MethodName": "ShowSettings" } ] } } },
                        { "type": "ButtonClickAudio_Confirm" }
                      ],
                      "children": [ { "name": "Unread", "active": false, "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ]
                    },
                    {
                      "name": "Tabs", "components": [ { "type": "UnityEngine.UI.ToggleGroup" } ],
                      "children": [
                        { "name": "CashShop", "components": [ { "type": "UnityEngine.UI.Toggle", "fields": { "m_Group": { "ref": "Tabs" }, "onValueChanged": { "m_PersistentCalls": [ { "m_Target": { "ref": "", "type": "FrontEndGameState" }, "m_MethodName": "GoToScreen0" } ] } } }, { "type": "ToggleClickAudio", "fields": { "_audioBlock": { "_Path": "Audio/AudioBlocks/ui/ui_clickToggle" } } } ] },
                        {
                          "name": "Fortress",
                          "components": [
                            {
                              "type": "UnityEngine.UI.Toggle",
                              "fields": {
                                "m_Group": { "ref": "Tabs" },
                                "onValueChanged": {
                                  "m_PersistentCalls": [
                                    { "m_Target": { "ref": "", "type": "FrontEndGameState" }, "m_MethodName": "GoToScreen1" },
                                    { "m_Target": { "ref": "Pages/Fortress/Achievements", "type": "UnityEngine.GameObject" }, "m_MethodName": "SetActive" }
                                  ]
                                }
                              }
                            },
                            { "type": "ToggleClickAudio", "fields": { "_audioBlock": { "_Path": "Audio/AudioBlocks/ui/ui_clickToggle" } } }
                          ]
                        },
                        { "name": "Fight", "components": [ { "type": "UnityEngine.UI.Toggle", "fields": { "m_IsOn": true, "m_Group": { "ref": "Tabs" }, "onValueChanged": { "m_PersistentCalls": [ { "m_Target": { "ref": "", "type": "FrontEndGameState" }, "m_MethodName": "GoToScreen2" } ] } } }, { "type": "ToggleClickAudio", "fields": { "_audioBlock": { "_Path": "Audio/AudioBlocks/ui/ui_clickToggle" } } } ] },
                        { "name": "Decks", "components": [ { "type": "UnityEngine.UI.Toggle", "fields": { "m_Group": { "ref": "Tabs" }, "onValueChanged": { "m_PersistentCalls": [ { "m_Target": { "ref": "", "type": "FrontEndGameState" }, "m_MethodName": "GoToScreen3" } ] } } }, { "type": "ToggleClickAudio", "fields": { "_audioBlock": { "_Path": "Audio/AudioBlocks/ui/ui_clickToggle" } } } ] },
                        { "name": "Leaderboard", "components": [ { "type": "UnityEngine.UI.Toggle", "fields": { "m_Group": { "ref": "Tabs" }, "onValueChanged": { "m_PersistentCalls": [ { "m_Target": { "ref": "", "type": "FrontEndGameState" }, "m_MethodName": "GoToScreen4" } ] } } }, { "type": "ToggleClickAudio", "fields": { "_audioBlock": { "_Path": "Audio/AudioBlocks/ui/ui_clickToggle" } } } ] }
                      ]
                    },
                    { "name": "ChestAreaFull", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                    {
                      "name": "TooltipMessage",
                      "components": [
                        { "type": "UnityEngine.RectTransform" },
                        { "type": "IntroTipMessageController", "fields": { "_panel": { "ref": "TooltipMessage/Panel" }, "_glowTooltip": { "ref": "TooltipMessage/Panel" }, "_tmp": { "ref": "TooltipMessage/Text" } } }
                      ],
                      "children": [
                        { "name": "Panel", "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" } ] },
                        { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                      ]
                    },
                    { "name": "PanelBlocker" },
                    { "name": "ChestOpenBlocker", "active": false },
                    { "name": "NetworkController", "components": [ { "type": "NetworkController" } ] }
                  ]
                }
                """));

            // TeamB's spawn points mirror TeamA's through the origin, with (x, z) becoming (−x,
            // −z). For example, TeamA's LeftGate sits at (10, −25) and TeamB's at (−10, 25), and
            // the cores sit at z −35 and 35. Only TeamB's wave points turn 180° about y.
            // ZenjectBinding binds the SpawnPoints Transform under the identifier "SpawnPoints",
            // and binds the camera, terrain and overlay components through AllInterfaces. Cards 0
            // to 3 share Next, which is AbilityButton index 4 with no cooldown shown.
            // BattleUISwitcher swaps five normal HUD objects for the spectator exit, which starts
            // inactive. AstarPath declares eight tag names.
            Player.RegisterScene("BattleGameStateScene", _ => Player.Build("""
                {
                  "name": "BattleGameState",
                  "components": [
                    { "type": "Zenject.SceneContext", "fields": { "_monoInstallers": [ { "ref": "", "type": "BattleGameStateInstaller" } ] } },
                    { "type": "BattleGameStateInstaller", "fields": { "_battleGameState": { "ref": "", "type": "BattleGameState" } } },
                    {
                      "type": "BattleGameState",
                      "fields": {
                        "MainFollowCameraController": { "ref": "Camera" }, "CameraToggle": { "ref": "HUDCanvas/CameraToggle" }, "EmoteToggle": { "ref": "HUDCanvas/EmoteToggle" },
                        "LocalHudHeroPanel": { "ref": "HUDCanvas/LocalPanel" }, "OpponentHudHeroPanel": { "ref": "HUDCanvas/OpponentPanel" }, "_heroEnergyMeter": { "ref": "HUDCanvas/Energy" }
                      }
                    }
                  ],
                  "children": [
                    {
                      "name": "SpawnPoints",
                      "components": [ { "type": "Zenject.ZenjectBinding", "fields": { "_components": [ { "ref": "SpawnPoints", "type": "UnityEngine.Transform" } ], "_identifier": "SpawnPoints" } } ],
                      "children": [
                        {
                          "name": "TeamA",
                          "children": [
                            { "name": "Hero", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "z": -20 } } } ] },
                            { "name": "LeftGate", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": 10, "z": -25 } } } ] },
                            { "name": "RightGate", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": -10, "z": -25 } } } ] },
                            { "name": "Core", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "z": -35 } } } ] },
                            { "name": "CoreFocus", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "z": -30 } } }, { "type": "CircleMeshGenerator" } ] },
                            {
                              "name": "Waves",
                              "children": [
                                { "name": "Left", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": 10, "z": -20 } } } ] },
                                { "name": "Right", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": -10, "z": -20 } } } ] }
                              ]
                            }
                          ]
                        },
                        {
                          "name": "TeamB",
                          "children": [
                            { "name": "Hero", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "z": 20 } } } ] },
                            { "name": "LeftGate", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": -10, "z": 25 } } } ] },
                            { "name": "RightGate", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": 10, "z": 25 } } } ] },
                            { "name": "Core", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "z": 35 } } } ] },
                            { "name": "CoreFocus", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "z": 30 } } }, { "type": "CircleMeshGenerator" } ] },
                            {
                              "name": "Waves",
                              "children": [
                                { "name": "Left", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": -10, "z": 20 }, "localEulerAngles": { "y": 180 } } } ] },
                                { "name": "Right", "components": [ { "type": "UnityEngine.Transform", "fields": { "localPosition": { "x": 10, "z": 20 }, "localEulerAngles": { "y": 180 } } } ] }
                              ]
                            }
                          ]
                        }
                      ]
                    },
                    {
                      "name": "Camera", "tag": "MainCamera",
                      "components": [
                        { "type": "UnityEngine.Transform", "fields": { "localPosition": { "y": 30 }, "localEulerAngles": { "x": 60 } } },
                        { "type": "UnityEngine.Camera" }, { "type": "FollowCameraController", "fields": { "Camera": { "ref": "Camera" } } },
                        { "type": "Zenject.ZenjectBinding", "fields": { "_components": [ { "ref": "Camera", "type": "FollowCameraController" } ], "_bindType": "AllInterfaces" } }
                      ]
                    },
                    {
                      "name": "Terrain",
                      "components": [
                        { "type": "UnityEngine.MeshRenderer" }, { "type": "MapTerrainTextureHandler" },
                        { "type": "Zenject.ZenjectBinding", "fields": { "_components": [ { "ref": "Terrain", "type": "MapTerrainTextureHandler" } ], "_bindType": "AllInterfaces" } }
                      ]
                    },
                    {
                      "name": "Notifications",
                      "components": [
                        { "type": "TMPro.TextMeshProUGUI" }, { "type": "UnityEngine.Animation" },
                        { "type": "BattleNotificationController", "fields": { "CountdownTimer": { "ref": "Notifications" }, "CountdownAnim": { "resource": "Animations/CountdownAnim" } } },
                        { "type": "Zenject.ZenjectBinding", "fields": { "_components": [ { "ref": "Notifications", "type": "BattleNotificationController" } ] } }
                      ]
                    },
                    {
                      "name": "Overlay",
                      "components": [
                        { "type": "UnityEngine.RectTransform", "fields": { "sizeDelta": { "x": 1080, "y": 1920 } } }, { "type": "OverlayPanel", "fields": { "_viewableRect": { "ref": "Overlay" } } },
                        { "type": "Zenject.ZenjectBinding", "fields": { "_components": [ { "ref": "Overlay", "type": "OverlayPanel" } ], "_bindType": "AllInterfaces" } }
                      ]
                    },
                    {
                      "name": "HUDCanvas",
                      "components": [
                        { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.Canvas" },
                        {
                          "type": "BattleUISwitcher",
                          "fields": {
                            "_normalBattleUi": [ { "ref": "HUDCanvas/Abilities" }, { "ref": "HUDCanvas/Emotes" }, { "ref": "HUDCanvas/EmoteToggle" }, { "ref": "HUDCanvas/Energy" }, { "ref": "HUDCanvas/FollowHero" } ],
                            "_spectatorUi": [ { "ref": "HUDCanvas/ExitFromSpectator" } ]
                          }
                        }
                      ],
                      "children": [
                        {
                          "name": "ExitFromSpectator", "active": false,
                          "components": [
                            { "type": "UnityEngine.UI.Image" },
                            { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "HUDCanvas/ExitFromSpectator", "type": "ButtonExitFromSpectator" }, "m_MethodName": "OnExit" } ] } } },
                            { "type": "ButtonExitFromSpectator" }
                          ]
                        },
                        {
                          "name": "CameraToggle",
                          "components": [
                            { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "HUDCanvas/CameraToggle", "type": "CoreCameraLook" }, "m_MethodName": "HandleToggle" } ] } } },
                            { "type": "CoreCameraLook", "fields": { "_button": { "ref": "HUDCanvas/CameraToggle" } } }
                          ]
                        },
                        {
                          "name": "Abilities",
                          "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.CanvasGroup" } ],
                          "children": [
                            {
                              "name": "Card0",
                              "components": [
                                { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" }, { "type": "Draggable" },
                                { "type": "AbilityButton", "fields": { "_cardType": "Deck", "_cardIndex": 0, "_draggable": { "ref": "HUDCanvas/Abilities/Card0" }, "_icon": { "ref": "HUDCanvas/Abilities/Card0" }, "_nextCard": { "ref": "HUDCanvas/Abilities/Next" } } }
                              ]
                            },
                            {
                              "name": "Card1",
                              "components": [
                                { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" }, { "type": "Draggable" },
                                { "type": "AbilityButton", "fields": { "_cardType": "Deck", "_cardIndex": 1, "_draggable": { "ref": "HUDCanvas/Abilities/Card1" }, "_icon": { "ref": "HUDCanvas/Abilities/Card1" }, "_nextCard": { "ref": "HUDCanvas/Abilities/Next" } } }
                              ]
                            },
                            {
                              "name": "Card2",
                              "components": [
                                { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" }, { "type": "Draggable" },
                                { "type": "AbilityButton", "fields": { "_cardType": "Deck", "_cardIndex": 2, "_draggable": { "ref": "HUDCanvas/Abilities/Card2" }, "_icon": { "ref": "HUDCanvas/Abilities/Card2" }, "_nextCard": { "ref": "HUDCanvas/Abilities/Next" } } }
                              ]
                            },
                            {
                              "name": "Card3",
                              "components": [
                                { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" }, { "type": "Draggable" },
                                { "type": "AbilityButton", "fields": { "_cardType": "Deck", "_cardIndex": 3, "_draggable": { "ref": "HUDCanvas/Abilities/Card3" }, "_icon": { "ref": "HUDCanvas/Abilities/Card3" }, "_nextCard": { "ref": "HUDCanvas/Abilities/Next" } } }
                              ]
                            },
                            {
                              "name": "Next",
                              "components": [
                                { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" },
                                { "type": "AbilityButton", "fields": { "_cardType": "Deck", "_cardIndex": 4, "_icon": { "ref": "HUDCanvas/Abilities/Next" }, "_showCooldown": false } }
                              ]
                            },
                            {
                              "name": "Weapon",
                              "components": [
                                { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" }, { "type": "Draggable" },
                                { "type": "AbilityButton", "fields": { "_cardType": "Weapon", "_cardIndex": 0, "_draggable": { "ref": "HUDCanvas/Abilities/Weapon" }, "_icon": { "ref": "HUDCanvas/Abilities/Weapon" } } }
                              ]
                            }
                          ]
                        },
                        {
                          "name": "Emotes",
                          "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.CanvasGroup" } ],
                          "children": [
                            {
                              "name": "Emote",
                              "components": [
                                { "type": "UnityEngine.UI.Image" },
                                { "type": "EmoteButton", "fields": { "_emoteIndex": 0, "_icon": { "ref": "HUDCanvas/Emotes/Emote" }, "_text": { "ref": "HUDCanvas/Emotes/Emote/Text" } } },
                                { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "HUDCanvas/Emotes/Emote", "type": "EmoteButton" }, "m_MethodName": "OnClick" } ] } } }
                              ],
                              "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ]
                            }
                          ]
                        },
                        {
                          "name": "EmoteToggle",
                          "components": [
                            { "type": "UnityEngine.UI.Image" },
                            { "type": "EmoteToggleUI", "fields": { "_abilityPanel": { "ref": "HUDCanvas/Abilities" }, "_emotePanel": { "ref": "HUDCanvas/Emotes" }, "_imageComponent": { "ref": "HUDCanvas/EmoteToggle" } } },
                            { "type": "UnityEngine.UI.Button", "fields": { "onClick": { "m_PersistentCalls": [ { "m_Target": { "ref": "HUDCanvas/EmoteToggle", "type": "EmoteToggleUI" }, "m_MethodName": "HandleToggle" } ] } } }
                          ]
                        },
                        { "name": "Clock", "components": [ { "type": "TMPro.TextMeshProUGUI" }, { "type": "MatchTimerUI" } ] },
                        { "name": "Energy", "components": [ { "type": "UnityEngine.UI.Image" }, { "type": "HeroEnergyMeter" } ] },
                        { "name": "HeroRespawn", "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "HeroRespawnUI" } ], "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                        { "name": "FollowHero", "components": [ { "type": "UnityEngine.UI.Image" }, { "type": "UnityEngine.UI.Button" }, { "type": "FollowHeroButton", "fields": { "_isOpponent": false } } ] },
                        {
                          "name": "LocalPanel",
                          "components": [
                            {
                              "type": "HudHeroPanel",
                              "fields": {
                                "_localHeroPanel": true, "_heroPortait": { "ref": "HUDCanvas/LocalPanel/Portrait" }, "_displayNameText": { "ref": "HUDCanvas/LocalPanel/Name" }, "_emoteBalloon": { "ref": "HUDCanvas/LocalPanel/Balloon" },
                                "_emoteTextParent": { "ref": "HUDCanvas/LocalPanel/EmoteText" }, "_emoteIcon": { "ref": "HUDCanvas/LocalPanel/EmoteIcon" }, "_emoteToggleButton": { "ref": "HUDCanvas/EmoteToggle" }, "_wholeFlash": { "ref": "HUDCanvas/LocalPanel/Flash" },
                                "_coreHealth": { "ref": "HUDCanvas/LocalPanel/Core" }, "_coreFlash": { "ref": "HUDCanvas/LocalPanel/Core/Flash" }, "_coreIcon": { "ref": "HUDCanvas/LocalPanel/Core/Destroyed" },
                                "_leftGateHealth": { "ref": "HUDCanvas/LocalPanel/LeftGate" }, "_leftGateFlash": { "ref": "HUDCanvas/LocalPanel/LeftGate/Flash" }, "_leftGateIcon": { "ref": "HUDCanvas/LocalPanel/LeftGate/Destroyed" },
                                "_rightGateHealth": { "ref": "HUDCanvas/LocalPanel/RightGate" }, "_rightGateFlash": { "ref": "HUDCanvas/LocalPanel/RightGate/Flash" }, "_rightGateIcon": { "ref": "HUDCanvas/LocalPanel/RightGate/Destroyed" }
                              }
                            }
                          ],
                          "children": [
                            { "name": "Portrait", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                            { "name": "Name", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                            { "name": "Balloon", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                            { "name": "EmoteText", "active": false, "components": [ { "type": "UnityEngine.RectTransform" } ], "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                            { "name": "EmoteIcon", "active": false, "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" } ] },
                            { "name": "Flash", "active": false },
                            { "name": "Core", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "Flash", "active": false }, { "name": "Destroyed", "active": false, "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                            { "name": "LeftGate", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "Flash", "active": false }, { "name": "Destroyed", "active": false, "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                            { "name": "RightGate", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "Flash", "active": false }, { "name": "Destroyed", "active": false, "components": [ { "type": "UnityEngine.UI.Image" } ] } ] }
                          ]
                        },
                        {
                          "name": "OpponentPanel",
                          "components": [
                            {
                              "type": "HudHeroPanel",
                              "fields": {
                                "_localHeroPanel": false, "_heroPortait": { "ref": "HUDCanvas/OpponentPanel/Portrait" }, "_displayNameText": { "ref": "HUDCanvas/OpponentPanel/Name" }, "_emoteBalloon": { "ref": "HUDCanvas/OpponentPanel/Balloon" },
                                "_emoteTextParent": { "ref": "HUDCanvas/OpponentPanel/EmoteText" }, "_emoteIcon": { "ref": "HUDCanvas/OpponentPanel/EmoteIcon" }, "_wholeFlash": { "ref": "HUDCanvas/OpponentPanel/Flash" },
                                "_coreHealth": { "ref": "HUDCanvas/OpponentPanel/Core" }, "_coreFlash": { "ref": "HUDCanvas/OpponentPanel/Core/Flash" }, "_coreIcon": { "ref": "HUDCanvas/OpponentPanel/Core/Destroyed" },
                                "_leftGateHealth": { "ref": "HUDCanvas/OpponentPanel/LeftGate" }, "_leftGateFlash": { "ref": "HUDCanvas/OpponentPanel/LeftGate/Flash" }, "_leftGateIcon": { "ref": "HUDCanvas/OpponentPanel/LeftGate/Destroyed" },
                                "_rightGateHealth": { "ref": "HUDCanvas/OpponentPanel/RightGate" }, "_rightGateFlash": { "ref": "HUDCanvas/OpponentPanel/RightGate/Flash" }, "_rightGateIcon": { "ref": "HUDCanvas/OpponentPanel/RightGate/Destroyed" }
                              }
                            }
                          ],
                          "children": [
                            { "name": "Portrait", "components": [ { "type": "UnityEngine.UI.Image" } ] },
                            { "name": "Name", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] },
                            { "name": "Balloon", "components": [ { "type": "UnityEngine.RectTransform" } ] },
                            { "name": "EmoteText", "active": false, "components": [ { "type": "UnityEngine.RectTransform" } ], "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ] },
                            { "name": "EmoteIcon", "active": false, "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" } ] },
                            { "name": "Flash", "active": false },
                            { "name": "Core", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "Flash", "active": false }, { "name": "Destroyed", "active": false, "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                            { "name": "LeftGate", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "Flash", "active": false }, { "name": "Destroyed", "active": false, "components": [ { "type": "UnityEngine.UI.Image" } ] } ] },
                            { "name": "RightGate", "components": [ { "type": "UnityEngine.UI.Image" } ], "children": [ { "name": "Flash", "active": false }, { "name": "Destroyed", "active": false, "components": [ { "type": "UnityEngine.UI.Image" } ] } ] }
                          ]
                        },
                        { "name": "TutorialArrow", "active": false, "components": [ { "type": "UnityEngine.RectTransform" } ] },
                        {
                          "name": "StaticMessage",
                          "components": [
                            { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.CanvasGroup" }, { "type": "UnityEngine.UI.Button" },
                            { "type": "StaticMessageController", "fields": { "_staticMessageContainer": { "ref": "HUDCanvas/StaticMessage" }, "_tmp": { "ref": "HUDCanvas/StaticMessage/Text" }, "_canvasGroup": { "ref": "HUDCanvas/StaticMessage" }, "_button": { "ref": "HUDCanvas/StaticMessage" } } }
                          ],
                          "children": [ { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] } ]
                        }
                      ]
                    },
                    {
                      "name": "TooltipMessage",
                      "components": [
                        { "type": "UnityEngine.RectTransform" },
                        { "type": "IntroTipMessageController", "fields": { "_panel": { "ref": "TooltipMessage/Panel" }, "_glowTooltip": { "ref": "TooltipMessage/Panel" }, "_tmp": { "ref": "TooltipMessage/Text" } } }
                      ],
                      "children": [
                        { "name": "Panel", "components": [ { "type": "UnityEngine.RectTransform" }, { "type": "UnityEngine.UI.Image" } ] },
                        { "name": "Text", "components": [ { "type": "TMPro.TextMeshProUGUI" } ] }
                      ]
                    },
                    {
                      "name": "AstarPath",
                      "components": [
                        { "type": "AstarPath", "fields": { "tagNames": [ "Basic Ground", "TeamA", "TeamB", "TeamALeftGate", "TeamARightGate", "TeamBLeftGate", "TeamBRightGate", "Middle" ] } }
                      ]
                    }
                  ]
                }
                """));
        }
    }
}
