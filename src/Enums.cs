/// <summary>
/// Named values for game state, challenge kind, reward rarity and side-button choice.
/// </summary>
public enum GameStates { MAIN_MENU, SOR, EOR, PLAYING, CHARSELECT }

public enum challengeTypes { christmas = 1, kitten = 2 }

// 0..3 are EndOfRound's rarity array indexes.
public enum RarityLevel { COMMON, UNCOMMON, RARE, EPIC, NON_UNLOCKABLE }

public enum PLAYSIDEBUTTONS { NONE, Bouncy }
