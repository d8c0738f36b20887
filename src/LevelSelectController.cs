/*
 * Builds and scrolls the level selection grid. Start, which OnEnable also reruns, destroys any
 * previous container, creates one tile per level in rows of four under a new "Level Buttons"
 * object, and remembers the highest-numbered unlocked tile. The container's vertical offset is
 * then clamped so that this tile is brought into view. SetGuiActive and OnBecameVisible repeat
 * that clamp, and vertical drags move the container within a similar range. Clicking an unlocked
 * tile starts its level, and Escape or the menu button returns to mode selection.
 */
using UnityEngine;

public class LevelSelectController : GuiBehaviour 
{
	
	[SerializeField] GameObject 		guiLevelSelection;
	[SerializeField] GameObject 		levelButton;
	[SerializeField] GameObject 		buttonsTransform;

	LevelButtonController	_lastUnlockedLevel;
	GameObject 				_levelButtons;
	float					screenHeight;


	private void Start()
	{
		if(_levelButtons)
		{
			GameObject.Destroy(_levelButtons);
		}

		InitializeLevelButtons();

		Vector3 transformPos = _levelButtons.transform.localPosition;
		// The upper bound comes from full rows by integer division: 12 or 13 tiles give 12/4 - 2 =
		// 1, so y stays in 0..2.2, and a last unlocked tile at y -4.6 gives 4.6, which is clamped
		// to 2.2.
		transformPos.y = Mathf.Clamp(-_lastUnlockedLevel.transform.localPosition.y,0f,( _levelButtons.transform.childCount / 4 - 2 ) * 2.2f );
     	_levelButtons.transform.localPosition = transformPos;

		// Cached for scaling drag speed in LevelScrollAreaOnPointerHold.
		screenHeight = Screen.height;
	}


	private void Update()
	{
		if(inputActive && Input.GetKeyDown(KeyCode.Escape))
		{
			MenuOnClick();
		}
	}

	public override void SetGuiActive(bool value)
	{
		base.SetGuiActive(value);
	
		// Repositions only once the grid exists; before that, Start builds it and applies the same
		// clamp.
		if( value && _levelButtons != null )
		{
			Vector3 transformPos = _levelButtons.transform.localPosition;
			transformPos.y = Mathf.Clamp(-_lastUnlockedLevel.transform.localPosition.y,0f,( _levelButtons.transform.childCount / 4 - 2 ) * 2.2f );
        	_levelButtons.transform.localPosition = transformPos;
		}

	}

	private void InitializeLevelButtons()
	{
		_levelButtons = new GameObject();
		_levelButtons.name = "Level Buttons";
		_levelButtons.transform.parent = guiLevelSelection.transform;
		_levelButtons.transform.localPosition = Vector3.zero;
		_levelButtons.transform.localScale = Vector3.one;
		
		// The tile count is the spawner count minus three; for example, 15 spawners yield 12 tiles
		// numbered 1 to 12.
		int levels = PrefabsList.instance.GetSpawners().Length - 3;
		for(int i = 0; i < levels; i++)
		{
			int row = i/4; //rows always after 4 columns
			int col = i - (row * 4);
			
			// Columns are 2.2 apart and rows step 2.3 downward, so i = 5 gives row 1, column 1, at
			// (2.2, -2.3).
			Vector3 pos = new Vector3(col * 2.2f, row * -2.3f, -0.1f);
			
			GameObject LevelTile = Instantiate(levelButton);
			LevelTile.transform.parent = _levelButtons.transform;
			LevelTile.transform.localPosition = pos;
			LevelTile.transform.localScale = Vector3.one;
			LevelTile.name = "LevelButton";								
			
			LevelButtonController levelControl = LevelTile.GetComponent<LevelButtonController>();
			levelControl.level = i + 1;

			// The level must be assigned first, because SetUnlocked looks up mission data by
			// level; later unlocked tiles overwrite earlier ones.
			if( levelControl.SetUnlocked() )
			{
				_lastUnlockedLevel = levelControl;
			}
		}

		Vector3 LastUnlockedPos = _lastUnlockedLevel.transform.localPosition;
		Vector3 levelButtonsPos = Vector3.zero;
		// This raw, zero-or-negative y is temporary, since Start replaces it with the clamped,
		// positive offset.
		levelButtonsPos.y = LastUnlockedPos.y;
		_levelButtons.transform.localPosition = levelButtonsPos;
	}

	void OnEnable()
	{
		// Rerunning Start on each enable rebuilds the grid, so unlock states and stars reflect the
		// latest mission data.
		Start();
	}
  
 	void OnBecameVisible()
 	{
		if(_levelButtons)
		{
			Vector3 transformPos = _levelButtons.transform.localPosition;
			transformPos.y = Mathf.Clamp(-_lastUnlockedLevel.transform.localPosition.y,0f,( _levelButtons.transform.childCount / 4 - 2 ) * 2.2f );
     		_levelButtons.transform.localPosition = transformPos;
		}
    }

	void LevelButtonOnClick(PointerEventArgs eventArgs)
	{
		AudioController.instance.PlayButtonSound();
		LevelButtonController lButton = eventArgs.gameObject.GetComponent<LevelButtonController>();
		// A locked tile only plays the click sound.
		if( lButton.isUnlocked )
		{
			Game.instance.currentLevel = lButton.level;
			Game.instance.SetGameState(eGameState.Begin);
		}
	}
	
	void MenuOnClick()
	{
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
	}

	void LevelScrollAreaOnPointerHold(DragEventArgs pointerDrag)
	{
		// Vertical movement of 1 unit or less is ignored so that small jitter doesn't scroll.
		if( Mathf.Abs(pointerDrag.deltaPosition.y) > 1f)
		{
			float speed = pointerDrag.deltaPosition.y;
			// The delta is scaled relative to a 720-pixel-high screen: on a 1440-high screen, a
			// delta of 10 moves 10 × 0.05 × 2 = 1.0 unit.
			speed *= 0.05f * ( screenHeight / 720f);

			Vector3 newPos = _levelButtons.transform.localPosition + Vector3.up * speed;
			// The drag limit uses 2.6 per row, so 12 tiles allow an offset of up to 2.6.
			newPos.y = Mathf.Clamp(newPos.y,0f, ( _levelButtons.transform.childCount / 4 - 2 ) * 2.6f );

			_levelButtons.transform.localPosition = newPos;
			
		}
	}

}
