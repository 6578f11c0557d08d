/*
 * Game-wide enumerations for game flow state, rune kinds, quest and mode selection, avatar
 * animations and screen transition stages.
 */
namespace Runic3D
{
    //Global Enums for the Game
    public enum GameState { PLAYING, CHANGING, RESETING, PAUSED}

    public enum RuneType { STOPPER, RED, GREEN, BLUE, PURPLE, BLACK, GOD, AWAITING, OCCUPIED, NONE}

    public enum GameType { THOR, FREYJA, LOKI, ODIN, VALHALLA, TIMED, VERSUS }

    public enum AvatarAnims { GENERIC, CLAP, CELEBRATE, CRY }

    public enum ScreenState { TransitionOn, Active, TransitionOff, Hidden, }

}
