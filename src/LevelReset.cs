using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Allows the user to restart/reset a scene by pressing a button in the scene.
/// </summary>
public class LevelReset : MonoBehaviour                , IPointerClickHandler
{
	// Reload the first loaded scene to restart the game.
	public void OnPointerClick(PointerEventData data)
	{
		// Reloads loaded scene 0 by name. Single-mode loading unloads every other open scene.
		SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
	}
	
	private void Update()
	{
			
	}
}
