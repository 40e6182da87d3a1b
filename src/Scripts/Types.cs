/// Small enums and constants the scripts share.

public enum MenuState { hidden = -1, Main, Challenges, Stages, Levels, Profiles, Quickgame, Statistics, Achievements, Transition, Game_Paused, Game_Complete }

public enum GameState { Menu, Starting, PreGame, Running, Finished }

public enum Platform { Mac_OSX, macOS = Mac_OSX, Desktop_Windows, WebPlayer, WebGL, MacDashboard, MacWidgets, OSXDashboardPlayer, PCDashboard, PCWidgets, iPhone5G, iPhone, iPad, iOS }

public enum Sound { Click, MoveTap, Error, Item, Trigger, Goal, Unlock }

public enum ItemType { none, Goal, ColoredGoal, ColorChanger, GoalSwitch, UnlockCell }

/// in the order of CubeBlock.SideOffsets
public enum BlockSide { up, down, left, right, back, forward }

public enum PlaneType { PlaneX, PlaneY, PlaneHeight }

public enum RotationDirection { XY, Height }

public enum InputMode { Idle, Player, Planes_Top, Planes_Side }

/// mouse buttons
public enum Key { Left = 0, Right = 1 }

/// index into every trophies array
public enum Trophy { Moves, Turns, Time, Combi }

/// texture indices into AppAssets.Textures
public static class T
{
	public const int settings = 40;
	public const int quickhelp = 51;
}
