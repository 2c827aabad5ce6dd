using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// The shell that hosts one mini-game. Its scene, states and menus come with the shell's own work;
/// until a shell runs, Instance is null.
/// </summary>
public class GameBase : MonoBehaviour
{
	public static GameBase Instance { get; private set; }

	public bool IsPaused()
	{
		return false;
	}
}

/// <summary>
/// The contract GameBase uses to run any mini-game: setting levels and difficulty, moving between
/// states, and text for menus.
/// </summary>
public interface IGame
{
	void CleanUp();

	void ChangeDifficulty(int _value);
	void ChangeLevel(int _value);

	void GoToMenu();
	void StartGame();
	void LevelComplete();
	void NextLevel();

	string GetGameTitle();
	string GetGameDatabase();
	string GetGameInstruction();

	int GetDifficulty();
	List<string> GetDifficultyLabels();

	/// <summary>
	/// A game may return -1 here, as Brain Blocks does.
	/// </summary>
	int GetScore();
	int GetLevelNumber();

	int GetNumberOfLevels();
	int GetNumberOfLevels(int _difficulty);

	void Restart();
}

/// <summary>
/// Hooks that run before and after a scene transition.
/// </summary>
public interface ISceneTransitionTrigger
{
	void DoBeforeEnterSceneTransition();
	void DoAfterEnterSceneTransition();
}
