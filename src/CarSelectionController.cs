/*
 * Runs the garage scene where the player picks a car and then a weapon, buys or upgrades them with
 * virtual currency, and goes back to the main menu. Awake spawns the selected car on the base.
 * Start counts owned products and builds two sprite carousels, leaving out seasonal entries that
 * are not enabled. Arrow clicks change the spawned car or its weapon, slide the matching carousel,
 * and refresh the buy button or upgrade panels from store ownership. A buy or upgrade click stores
 * a pending transaction in currentTransaction and opens a confirm dialog; accepting it either
 * spends currency or opens the not-enough dialog, whose rewarded-ad path finishes in
 * onAdRewardedClosed. Selections are written to Configuration only when the item is owned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Market;
using Newtonsoft.Json;

/// <summary>
/// The class adds itself as an IxviRo listener in Start and removes itself in OnDestroy, so the ad
/// callbacks at the bottom reach it only while this scene exists.
/// </summary>
public class CarSelectionController : MonoBehaviour, IBXListener 
{   
    [SerializeField]
    private GameObject _Camara;

    [SerializeField]
    private GameObject _mainUI;

    [SerializeField]
    private GameObject _selectCarUI;

    [SerializeField]
    private GameObject _selectWeaponUI;

    [SerializeField]
    private GameObject _buyCarButton;

    [SerializeField]
    private GameObject _buyWeaponButton;

    [SerializeField]
    private GameObject _selectCarButton;

    [SerializeField]
    private GameObject _selectWeaponButton;

    /// <summary>
    /// Awake overwrites this with the GuiUpgradeController components found under _selectCarUI, so
    /// any values assigned in the inspector are replaced.
    /// </summary>
    [SerializeField]
    private GuiUpgradeController[] _carUpgradeUIs;

    /// <summary>
    /// Awake fills this from _selectWeaponUI in the same way as _carUpgradeUIs.
    /// </summary>
    [SerializeField]
    private GuiUpgradeController[] weaponUpgradeUIs;

    [SerializeField]
    private GameObject _guiConfirmProduct;

    [SerializeField]
    private MultilanguageTextMesh _guiConfirmText;

    [SerializeField]
    private GameObject _guiRewarded;

    [SerializeField]
    private GameObject _guiRewardFailed;

    [SerializeField]
    private GUINotEnoughController _guiNotEnough;

    [SerializeField]
    private MultilanguageTextMesh _guiNotEnoughText;

    /// <summary>
    /// Index 0 is the icon for every currency other than GiftBox and index 1 is the GiftBox icon,
    /// as chosen in UpdateBuyCarButton and UpdateBuyWeaponButton.
    /// </summary>
    [SerializeField]
    private Sprite[] _currencySprites;

    /// <summary>
    /// Element 0 belongs to the car buy button and element 1 to the weapon buy button; priceTexts
    /// below uses the same split.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] priceIcons;

    [SerializeField]
    private TextMesh[] priceTexts;

    /// <summary>
    /// These are hidden while a confirm or not-enough dialog is open, and ShowGUIConfirm(false)
    /// shows them again.
    /// </summary>
    [SerializeField]
    private GameObject[] _arrowObjects;

    [SerializeField]
    private DragMouseOrbit _mainCameraDrag;

    [SerializeField]
    private Transform _carBase;
    /// <summary>
    /// Falls back to finding an object named Base in the scene when the field was not assigned;
    /// GameObject.Find returns null when no such active object exists, and then the .transform
    /// access throws.
    /// </summary>
    private Transform carBase
    {
        get 
        {
            if (_carBase == null)
            {
                _carBase = GameObject.Find("Base").transform;
            }

            return _carBase;
        }
    }


    /// <summary>
    /// True -> shows only the new christmas car and weapon.
    /// False -> shows all the cars and weapons.
    /// </summary>
    public bool _onlyXmasItems = true;

    /// <summary>
    /// Type of the car currently spawned on the base, owned or not. It is the product ID for car
    /// purchases and upgrades, and its int value positions the car carousel.
    /// </summary>
    private ePlayerCarType _selectedCarType;
    private int _selectedCarColor;
    private string _currentProductID;

    Vector2 _screenSize;
	private CarController _playerCar;
    [SerializeField]
    private int _boughtCarsCount;
    [SerializeField]
    private int _boughtWeaponsCount;
	private GameObject _cameraTarget;


    /// <summary>
    /// Pending purchase created by a buy or upgrade click and consumed by
    /// AcceptProductTransactionOnClick; cancelling and the rewarded-ad path set it to null.
    /// </summary>
    private TransactionVirtual currentTransaction;

    /// <summary>
    /// Analytics values staged when a transaction is requested and sent only if it succeeds. Every
    /// accept, cancel or insufficient-funds path resets all four to empty, so an upgrade's second
    /// label never carries into a later purchase event.
    /// </summary>
    private string _EventCategory = string.Empty;
    private string _EventAction = string.Empty;
    private string _EventLabel = string.Empty;
    private string _EventLabel2 = string.Empty;
    
    /// <summary>
    /// True while the car stage is showing; a successful purchase re-centres the camera on the car
    /// only in this stage.
    /// </summary>
    private bool _isInCarSelection;

#region Testab de cars y weapons
    [Header("TestAB Setup")]
    [SerializeField] GameObject doneButton;
    [SerializeField] GameObject nextButton;
    [SerializeField] GameObject BackButton;
    [SerializeField] GameObject CarsButton;
    [SerializeField] GameObject WeaponsButton;
    [SerializeField] GameObject CarUpgradePivot;
    [SerializeField] GameObject WeaponUpgradePivot;

    #region CAR BAR
    
    [Header("Car Bar Setup")]
    
    [SerializeField] float imageSeparation;
    [SerializeField] Transform CarouselParent;
    [SerializeField] Sprite[] CarSprites;
    /// <summary>
    /// One GameObject per visible car sprite, in enum order with disabled seasonal cars left out,
    /// so after a skipped entry an element's index no longer equals its car type value.
    /// </summary>
    private GameObject[] _carSprites;
    private float _pos;
    /// <summary>
    /// Cursor into CarSprites and WeaponSprites that equals the enum value of the sprite being
    /// placed; both bar generators reset it and reuse it.
    /// </summary>
    private int _enum;
    /// <summary>
    /// Number of car sprites actually shown: CarSprites.Length minus one for each seasonal car that
    /// is not enabled. It is the period the carousel wraps around.
    /// </summary>
    private int _spritesNumber;
    [SerializeField] GameObject CarsBar;
    [SerializeField] GameObject CarNames;
    [SerializeField] GameObject _ChangeCarButtons;

    #endregion

    #region WEAPON BAR
    
    [Header("Weapon Bar Setup")]
    
    [SerializeField] float imageSeparationW;
    [SerializeField] Transform CarouselParentW;
    [SerializeField] Sprite[] WeaponSprites;
    private GameObject[] _weaponSprites;
    private float _posW;
    private int _enumW;
    /// <summary>
    /// Weapon counterpart of _spritesNumber, computed from WeaponSprites and the two seasonal
    /// weapon flags.
    /// </summary>
    private int _spritesNumberW;
    [SerializeField] MeshRenderer _WeaponsRenderer;
    [SerializeField] float _WeaponsOffset;
    /// <summary>
    /// Running sum of _WeaponsOffset: one step added per next click and one step subtracted per
    /// previous click.
    /// </summary>
    private float Woffset;
    [SerializeField] GameObject WeaponsBar;
    [SerializeField] GameObject WeaponsNames;
    [SerializeField] GameObject _ChangeWeaponButtons;

    [SerializeField] Material MatWeaponsNormal;
    [SerializeField] Material MatWeaponsHallow;
    [SerializeField] Material MatWeaponsXmas;
    [SerializeField] Material MatWeaponsComplete;

    #endregion

    /// <summary>
    /// Car and weapon indices captured in Awake before any browsing. BackOnClick writes them back
    /// to Configuration, so leaving by Back discards the choices made in this visit.
    /// </summary>
    private int _originalWeaponIndex;
    private int _originalCarIndex;
    /// <summary>
    /// Set only when a rewarded ad is started from the not-enough dialog, so onAdRewardedClosed
    /// pays cash only for that ad.
    /// </summary>
    private bool _videoCash = false;
    private bool _isHalloween;
    private bool _isXmas;
    /// <summary>
    /// Whether each seasonal car or weapon appears in the carousels; Start decides this once, from
    /// ownership or the matching season flag.
    /// </summary>
    private bool _carHalloweenEnabled;
    private bool _carXmasEnabled;
    private bool _weaponHalloweenEnabled;
    private bool _weaponXmasEnabled;
#endregion
    [SerializeField] CarName[] carNames;
    [SerializeField] WeaponName[] weaponNames;
    
    /// <summary>
    /// Blocks a second ChangeScene call once a leave action has started.
    /// </summary>
    private bool changingScene = false;

	void Awake()
    {
        // All three panels are switched on first because GetComponentsInChildren without
        // includeInactive skips inactive objects. The weapon panel is hidden again only after both
        // upgrade arrays are filled.
        _mainUI.SetActive(true);
        _selectCarUI.SetActive(true);
        _selectWeaponUI.SetActive(true);
        _videoCash = false;
        doneButton.SetActive(false);
        nextButton.SetActive(true);
        WeaponsButton.SetActive(false);
        CarsButton.SetActive(false);
        BackButton.SetActive(true);
		
		weaponUpgradeUIs = _selectWeaponUI.GetComponentsInChildren<GuiUpgradeController>();
        _carUpgradeUIs = _selectCarUI.GetComponentsInChildren<GuiUpgradeController>();
		
		_selectWeaponUI.SetActive(false);

        // The scene always opens on the car stage; the case-B branch at the end may switch it to
        // weapons.
        _isInCarSelection = true;

        if (_onlyXmasItems)
        {
            _selectedCarType = ePlayerCarType.CarSleigh;

            // Deactivates the game objects named Car/Weapon Next/Previous.
            // You cannot change the car and weapon selection.
            foreach (Transform comp in GetComponentsInChildren<Transform>(true))
            {
                if (comp.name.Equals("CarNext") ||
                    comp.name.Equals("CarPrevious") ||
                    comp.name.Equals("WeaponNext") ||
                    comp.name.Equals("WeaponPrevious"))
                {
                    comp.gameObject.SetActive(false);
                }
            }

        }
        else
        {
            // Otherwise the scene resumes from the car type saved in Configuration.
            _selectedCarType = Configuration.Instance.getPlayerCarType();
        }
        // CreateCar must run before the next lines because they read the new _playerCar.
        CreateCar(_selectedCarType);

        // The weapon index comes from the car just spawned, which loaded its weapon inside
        // CreateCar.
        _originalWeaponIndex = _playerCar.currentWeaponIndex;
        _originalCarIndex = (int)_playerCar.getCarType();

        LoadCarUpgrades();
        UpdateBuyCarButton();

        if (_onlyXmasItems)
        {
            // SnowCannon is forced after the upgrades and buy button were set from the car, so the
            // weapon on display is the only weapon this mode offers.
            _playerCar.ChangeWeapon(eWeaponType.SnowCannon);
        }

        // When GuiManager's case-B flag is set, which NextOnClick does before leaving from the
        // weapon stage, the scene opens directly on the weapon stage.
        if (GuiManager.instance._caseB)
        {
            MainWeaponSelectOnClick();
        }
	}

    void Start()
    {
        // recuperando cuantos carros estan comprados
        _boughtCarsCount = 0;
        // Casts 0 to 15 to ePlayerCarType and uses each name as the store product ID; ChangeCar
        // uses the same 16 as its wrap limit.
        for (int i = 0; i < 16; i++)
        {
            Product product = Store.Current.FindProduct(((ePlayerCarType)i).ToString());
            if (product.IsBought())
            {
                _boughtCarsCount++;
            }
        }
        
        // recuperando cuentas armas estan compradas
        _boughtWeaponsCount = 0;
        // Same count over the first nine eWeaponType values.
        for (int i = 0; i < 9; i++)
        {
            Product product = Store.Current.FindProduct(((eWeaponType)i).ToString());
            if (product.IsBought())
            {
                _boughtWeaponsCount++;
            }
        }
        
        // Paired with RemoveListener in OnDestroy; while registered, rewarded-ad results arrive in
        // onAdRewardedClosed.
        IxviRo.GetInstance().AddListener(this);

        #region CarBar Creation
        _isHalloween = false;
        _isXmas = false;
        // Both season flags were just set to false, so here each seasonal item is enabled only
        // when its product is already bought.
        CarProduct halloweenProduct = Store.Current.FindProduct(ePlayerCarType.CarHalloween.ToString()) as CarProduct;
        CarProduct xmasProduct = Store.Current.FindProduct(ePlayerCarType.CarSleigh.ToString()) as CarProduct;
        if (halloweenProduct.IsBought() || _isHalloween)
        {
            _carHalloweenEnabled = true;
        }
        if (xmasProduct.IsBought() || _isXmas)
        {
            _carXmasEnabled = true;
        }
        
        WeaponProduct halloweenWeaponProduct = Store.Current.FindProduct(eWeaponType.PumpkinLauncher.ToString()) as WeaponProduct;
        WeaponProduct XmasWeaponProduct = Store.Current.FindProduct(eWeaponType.SnowCannon.ToString()) as WeaponProduct;
        if (halloweenWeaponProduct.IsBought() || _isHalloween)
        {
            _weaponHalloweenEnabled = true;
        }
        if (XmasWeaponProduct.IsBought() || _isXmas)
        {
            _weaponXmasEnabled = true;
        }
        
        // Both bars are built after the flags above because the sprite counts and skipped indices
        // depend on them; GenerateWeaponsBar also needs the _playerCar spawned in Awake.
        GenerateCarsBar();
        GenerateWeaponsBar();
        
        #endregion
    }

    private void GenerateCarsBar()
    {
        #region DECLARATIONS

        // CarSprites is indexed by _enum, which tracks the car type value, so its order must
        // follow ePlayerCarType.
        _spritesNumber = CarSprites.Length;
        if (!_carHalloweenEnabled)
        {
            _spritesNumber--;
        }
        if (!_carXmasEnabled)
        {
            _spritesNumber--;
        }
        
        _carSprites = new GameObject[_spritesNumber];
        _enum = 0;
        int variantNumber = 0;
        int extraPosHalloween = 0;
        
        #endregion

        #region FUNCTION BODY
        // When the Xmas car is hidden, every car after it sits one slot lower in the carousel than
        // its enum value, so the selected car's offset is corrected by one.
        if (_selectedCarType > ePlayerCarType.CarSleigh && !_carXmasEnabled)
        {
            extraPosHalloween++;
        }

        // Without the Halloween sprite (index 14), selecting CarKFZ adds one more slot of shift on
        // top of that.
        if (_selectedCarType == ePlayerCarType.CarKFZ && !_carHalloweenEnabled)
        {
            extraPosHalloween++;
        }

        foreach (Sprite sprite in CarSprites)
        {
            // Skipped sprites still advance _enum, so later sprites keep matching their enum
            // value, but they do not advance variantNumber, which is the carousel slot.
            if (_enum == (int)ePlayerCarType.CarSleigh && !_carXmasEnabled)
            {
                _enum++;
                continue;
            }

            if (_enum == (int)ePlayerCarType.CarHalloween && !_carHalloweenEnabled)
            {
                _enum++;
                continue;
            }

            GameObject temporalObject = new GameObject();
            temporalObject.transform.parent = CarouselParent;
            Vector3 temporalPos = temporalObject.transform.position;
            
            // Offset of this slot from the selected car, so the selected car lands at 0. Example
            // with _spritesNumber 14, selected index 2 and no extra shift: slot 0 gives -2, and
            // slot 13 gives 11, which is above 7 and wraps to -3.
            int spriteValue = (-(int)_selectedCarType + variantNumber + extraPosHalloween);

            // The integer half of the count bounds the range, so offsets wrap into about
            // -half..+half around the centre.
            if (spriteValue > _spritesNumber / 2)
            {
                spriteValue = spriteValue - _spritesNumber;
            }
            else if (spriteValue < -_spritesNumber / 2)
            {
                spriteValue = spriteValue + _spritesNumber;
            }

            // x is the slot times imageSeparation; y and z are taken from the object's world
            // position and written back as local coordinates.
            temporalPos.x = (spriteValue) * imageSeparation;
           
            temporalObject.transform.localPosition = temporalPos;
            temporalObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f); //This Is Important When Size Sprite Is Diferent.
            // Puts the sprite on this controller's layer, so layer-based camera culling treats it
            // like the rest of this UI.
            temporalObject.layer = gameObject.layer;
            temporalObject.name = "sprite " + variantNumber.ToString();
            temporalObject.AddComponent<SpriteRenderer>();
            temporalObject.GetComponent<SpriteRenderer>().sprite = CarSprites[_enum];
            _carSprites[variantNumber] = temporalObject;
            _enum++;
            variantNumber++;
        }

        // A second pass moves sprites that landed too far left to the right end. value is 1
        // exactly when one seasonal car is enabled and the other is not, which changes the
        // half-width from n/2 to (n-1)/2 under integer division. Example with 14 sprites, value 0
        // and separation s: the limit is -7s - 0.5 + s = -6s - 0.5, so a sprite at -7s moves to
        // +7s.
        for (int i = 0; i < _spritesNumber; i++)
        {
            int value = 0;
            if (_carXmasEnabled != _carHalloweenEnabled)
            {
                if (_carHalloweenEnabled || _carXmasEnabled)
                {
                    value = 1;
                }
            }

            if (_carSprites[i].transform.localPosition.x < -((_spritesNumber - value) / 2 * imageSeparation) - 0.5f + (imageSeparation))
            {
                _carSprites[i].transform.localPosition = new Vector3(_spritesNumber / 2 * imageSeparation, _carSprites[i].transform.localPosition.y, _carSprites[i].transform.localPosition.z);
            }
        }

        #endregion
    }

    private void GenerateWeaponsBar()
    {
        #region DECLARATIONS

        // NextOnClick rebuilds this bar each time the weapon stage opens, so the sprites from the
        // previous build are destroyed first; Destroy takes effect at the end of the frame.
        if (_weaponSprites != null)
        {
            foreach (var item in _weaponSprites)
            {
                Destroy(item);
            }
            _weaponSprites = null;
        }
        
        _spritesNumberW = WeaponSprites.Length;
        if (!_weaponHalloweenEnabled)
        {
            _spritesNumberW--;
        }
        if (!_weaponXmasEnabled)
        {
            _spritesNumberW--;
        }

        _weaponSprites = new GameObject[_spritesNumberW];
        _enum = 0;
        int variantNumber = 0;
        int extraPosHalloween = 0;

        #endregion

        #region FUNCTION BODY


        // Uses the car's current weapon index as the selected slot, corrected by one when the
        // hidden SnowCannon comes before it.
        if (_playerCar.currentWeaponIndex > (int)eWeaponType.SnowCannon && !_weaponXmasEnabled)
        {
            extraPosHalloween++;
        }
        foreach (Sprite sprite in WeaponSprites)
        {
            if (_enum == (int)eWeaponType.SnowCannon && !_weaponXmasEnabled)
            {
                _enum++;
                continue;
            }
            if (_enum == (int)eWeaponType.PumpkinLauncher && !_weaponHalloweenEnabled)
            {
                _enum++;
                continue;
            }

            GameObject temporalObject = new GameObject();
            temporalObject.transform.parent = CarouselParentW;
            Vector3 temporalPos = temporalObject.transform.position;

           
            // Same wrapping offset as in GenerateCarsBar, centred on the current weapon index.
            int spriteValue = (-_playerCar.currentWeaponIndex + variantNumber + extraPosHalloween);

            if (spriteValue > _spritesNumberW / 2)
            {
                spriteValue = spriteValue - _spritesNumberW;
            }
            else if (spriteValue < -_spritesNumberW / 2)
            {
                spriteValue = spriteValue + _spritesNumberW;
            }

            temporalPos.x = (spriteValue) * imageSeparationW;
            
            temporalObject.transform.localPosition = temporalPos;
            temporalObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f); //This Is Important When Size Sprite Is Diferent.
            temporalObject.layer = gameObject.layer;
            temporalObject.name = "sprite " + variantNumber.ToString();
            temporalObject.AddComponent<SpriteRenderer>();
            temporalObject.GetComponent<SpriteRenderer>().sprite = WeaponSprites[_enum];
            
            _weaponSprites[variantNumber] = temporalObject;
            _enum++;
            variantNumber++;
        }

        for (int i = 0; i < _spritesNumberW; i++)
        {
            int value = 0;
            if (_weaponXmasEnabled != _weaponHalloweenEnabled)
            {
                if (_weaponXmasEnabled || _weaponHalloweenEnabled)
                {
                    value = 1;
                }
            }

            // Unlike the car bar, this left limit has no + imageSeparationW term. With 8 sprites,
            // value 0 and separation w, the limit is -4w - 0.5, so the slot at -4w stays where it
            // is.
            if (_weaponSprites[i].transform.localPosition.x < -((_spritesNumberW - value) / 2 * imageSeparationW) - 0.5f)
            {
                _weaponSprites[i].transform.localPosition = new Vector3(_spritesNumberW / 2 * imageSeparationW, _weaponSprites[i].transform.localPosition.y, _weaponSprites[i].transform.localPosition.z);
            }
        }
        
        // The label shows the car's current weapon, which may differ from the last bar build.
        RenameWeapon();
        #endregion
    }

    void OnDestroy()
    {
        // Unregisters so the ad service no longer calls back into this destroyed component.
        IxviRo.GetInstance().RemoveListener(this);
    }

	void Update()
    {
        // Escape closes the topmost dialog in a fixed priority order (confirm, not-enough,
        // rewarded, reward failed) and acts as Back only when no dialog is open and GuiManager
        // reports no other GUI.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_guiConfirmProduct.activeSelf)
            {
                CancelProductTransactionOnClick();
            }
            else if (_guiNotEnough.gameObject.activeSelf)
            {
                AcceptYourMediocrityOnClick();
            }
            else if (_guiRewarded.activeSelf)
            {
                AcceptRewardedOnClick();
            }
            else if (_guiRewardFailed.activeSelf)
            {
                AcceptRewardFailedOnClick();
            }
            else if (GuiManager.instance.currentGUI == GUIType.None)
            {
                BackOnClick();
            }
        }
    }


    /// <summary>
    /// Aims the orbit camera at a point 1.5 units above the car base. For CarHarvester and
    /// CarGigaHorse the point is 0.55 higher and the distance is 18 instead of 15. moveViewPort
    /// true starts the camera viewport at x = 0.17; false uses the full screen.
    /// </summary>
    void ResetCamera(bool moveViewPort)
	{
		// The target object is created once and reused; it is deactivated, and only its transform
		// is passed to the orbit script.
		if (_cameraTarget == null)
		{
			_cameraTarget = new GameObject();
		}
		Vector3 holdPos = carBase.transform.position;
		Vector3 temp = new Vector3(0.0f, 1.5f, 0.0f);
        holdPos = holdPos + temp;
		_cameraTarget.transform.position = holdPos;

        if (_selectedCarType == ePlayerCarType.CarHarvester || _selectedCarType == ePlayerCarType.CarGigaHorse)
        {
            temp = new Vector3(0.0f, 0.55f, 0.0f);
            holdPos = holdPos + temp;
			_cameraTarget.transform.position = holdPos;

            _mainCameraDrag.setTarget(_cameraTarget.transform, 18.0f);
        }
        else
        {
            _mainCameraDrag.setTarget(_cameraTarget.transform, 15.0f);
        }

        if (moveViewPort)
        {
            _mainCameraDrag.gameObject.GetComponent<Camera>().rect = new Rect(0.17f, 0.0f, 1.0f, 1.0f);
        }
        else
        {
            _mainCameraDrag.gameObject.GetComponent<Camera>().rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        }
		_cameraTarget.SetActive(false);
    }


#region CarSelection Button methods

    void MainBackOnClick()
    {
        if (changingScene)
            return;

        // The weapon is saved first, while the current car and its weapon still exist, because
        // SaveSelectedCar may destroy and respawn the car.
        SaveSelectedWeapon();
        SaveSelectedCar();
        AudioController.instance.PlayButtonSound();
        GuiManager.instance.ChangeScene("SceneMainMenu");
        // Set after the scene change is requested, so later Back or Next presses return early.
        changingScene = true;
    }

    void CarBarOnClick()
    {
        // Tapping the bar advances only when the change buttons are visible; MoveCarsBarOffset
        // hides them while a slide runs.
        if (_ChangeCarButtons.activeSelf)
            CarNextOnClick();
    }

    void WeaponBarOnClick()
    {
        if (_ChangeWeaponButtons.activeSelf)
            WeaponNextOnClick();
    }

    void NextOnClick()
    {
        // From the car stage, the weapon bar is rebuilt before switching because the selected car
        // may carry a different weapon index. From the weapon stage, case B is flagged and the
        // scene is left through MainBackOnClick, which saves both choices.
        if (_selectCarUI.activeSelf)
        {
            GenerateWeaponsBar();
            MainWeaponSelectOnClick();
            // Custom dimension 3 holds the car name and 4 the weapon name, matching the purchase
            // branch in AcceptProductTransactionOnClick.
            AnalyticsController.instance.SaveEvent("Cars", "Equipped", GetCarName(_selectedCarType), 1);
            AnalyticsController.instance.SaveCustomDimension(3, GetCarName(_selectedCarType));
        }
        else
        {
            GuiManager.instance.SetCaseB(true);
            MainBackOnClick();
            AnalyticsController.instance.SaveEvent("Weapons", "Equipped", GetWeaponName(_playerCar.weapon.weaponType), 1);
            AnalyticsController.instance.SaveCustomDimension(4, GetWeaponName(_playerCar.weapon.weaponType));
        }
    }
    
    void BackOnClick()
	{	
        AudioController.instance.PlayButtonSound();
        // From the weapon stage, Back returns to the car stage. Otherwise the indices from Awake
        // are restored and the scene is left without saving, with case B cleared so the next visit
        // opens on cars.
        if (_selectWeaponUI.activeSelf)
        {
            MainCarSelectOnClick();
        }
        else if(!changingScene)
        {
            GuiManager.instance.SetCaseB(false);
            Configuration.Instance.SetWeaponIndex(_originalWeaponIndex);
            Configuration.Instance.setPlayerCarType((ePlayerCarType)_originalCarIndex);
            GuiManager.instance.ChangeScene("SceneMainMenu");
            changingScene = true;
        }        
	}

	void MainCarSelectOnClick()
	{
        AudioController.instance.PlayButtonSound();
		_selectWeaponUI.SetActive(false);
		_selectCarUI.SetActive(true);

		_selectCarButton.SetActive(false);
		_selectWeaponButton.SetActive(true);

        _isInCarSelection = true;
        UpdateBuyCarButton();
        // The weapon is saved before leaving its stage; an unowned weapon is swapped back to the
        // saved one unless only Xmas items are shown.
        SaveSelectedWeapon();
        ResetCamera(true);

        AnalyticsController.instance.SendScreen("SceneCarSelection");
	}
	
	void MainWeaponSelectOnClick()
	{
        AudioController.instance.PlayButtonSound();
		_selectWeaponUI.SetActive(true);
		_selectCarUI.SetActive(false);

		_selectCarButton.SetActive(true);
		_selectWeaponButton.SetActive(false);

        _isInCarSelection = false;
        // An unowned car is replaced by the saved one here, so outside only-Xmas mode the weapon
        // stage never starts on a car that has not been bought.
        SaveSelectedCar();
        UpdateBuyWeaponButton();
        LoadWeaponUpgrades();
        // Started as a coroutine so the camera change waits for the end of the frame.
        StartCoroutine(SetWeaponCamera());

        AnalyticsController.instance.SendScreen("WeaponSelect");

        // Keeps SnowCannon equipped each time this stage opens in only-Xmas mode.
        if (_onlyXmasItems)
        {
            _playerCar.ChangeWeapon(eWeaponType.SnowCannon);
        }
	}

    IEnumerator SetWeaponCamera()
    {
        // After the frame ends, ResetCamera(false) restores the full-width viewport, and the
        // target is then replaced by the weapon's PivotX at distance 6.
        yield return new WaitForEndOfFrame();

        ResetCamera(false);
        _mainCameraDrag.setTarget(_playerCar.weapon.weaponProperties.PivotX, 6.0f);
    }
	
	void MainPlayOnClick()
	{
	}

	void WeaponBackOnClick()
	{
        AudioController.instance.PlayButtonSound();
		_selectWeaponUI.SetActive(false);
		_mainUI.SetActive(true);
		
        SaveSelectedWeapon();
        ResetCamera(true);
        
	}

    void WeaponBuyOnClick()
    {
        // Pivots and the bar are hidden before the request; ShowGUIConfirm(false) brings them back
        // later.
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        WeaponsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        // Requests one unit of the product named after the current weapon type; when the result is
        // null, no dialog opens.
        currentTransaction = ZombieStore.instance.BuyZombieProduct(_playerCar.weapon.weaponType.ToString(), 1, true);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);

            // These analytics values wait here until the purchase succeeds.
            _EventCategory = "Weapons";
            _EventAction = "Purchased";
            _EventLabel = GetWeaponName(_playerCar.weapon.weaponType);

            StartCoroutine(SetWeaponCamera());
        }
    }
    
    void WeaponPreviousOnClick()
	{
        AudioController.instance.PlayButtonSound();
		_playerCar.ChangeWeapon(false);
        Woffset -= _WeaponsOffset;
        UpdateBuyWeaponButton();
        LoadWeaponUpgrades();
        // An unowned seasonal weapon outside its season is skipped by calling this method again in
        // the same direction, so consecutive locked entries are all passed.
        if(!_isHalloween && _playerCar.weapon.weaponType == eWeaponType.PumpkinLauncher) 
        {
            WeaponProduct product = Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;
            if(!product.IsBought())
                WeaponPreviousOnClick();
        }
        if(!_isXmas && _playerCar.weapon.weaponType == eWeaponType.SnowCannon) 
        {
            WeaponProduct product = Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;
            if(!product.IsBought())
                WeaponPreviousOnClick();
        }
        StartCoroutine(SetWeaponCamera());

		// Slides the weapon carousel one slot to the right to follow the previous weapon.
		StopCoroutine(MoveWeaponsBarOffset(false));
		StartCoroutine(MoveWeaponsBarOffset(false));
		
	}
	
	void WeaponNextOnClick()
	{
        AudioController.instance.PlayButtonSound();
		_playerCar.ChangeWeapon(true);
        Woffset += _WeaponsOffset;
        UpdateBuyWeaponButton();
        LoadWeaponUpgrades();
        // Same skip rule as WeaponPreviousOnClick, moving forward.
        if (!_isHalloween && _playerCar.weapon.weaponType == eWeaponType.PumpkinLauncher) 
        {
            WeaponProduct product = Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;
            if (!product.IsBought())
                WeaponNextOnClick();
        }
        if(!_isXmas && _playerCar.weapon.weaponType == eWeaponType.SnowCannon) 
        {
            WeaponProduct product = Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;
            if(!product.IsBought())
                WeaponNextOnClick();
        }

		// Slides the weapon carousel one slot to the left to follow the next weapon.
		StopCoroutine(MoveWeaponsBarOffset(true));
		StartCoroutine(MoveWeaponsBarOffset(true));
        StartCoroutine(SetWeaponCamera());
	}
    
    void RateOfFireUpgradeOnClick()
    {
        AudioController.instance.PlayButtonSound();
        // Upgrades are bought for the weapon currently on the car. A null transaction restores the
        // normal screen through ShowGUIConfirm(false) instead of opening the dialog.
        currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.RateOfFire);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);

            _EventCategory = "Weapons";
            _EventAction = "Upgraded";
            _EventLabel = GetWeaponName(_playerCar.weapon.weaponType);
            // Because _EventLabel2 is set, an accepted purchase logs a second event carrying the
            // upgrade name.
            _EventLabel2 = "Rate of Fire";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }
    
    void ClipSizeUpgradeOnClick()
    {
        // Hides the pivots and bar like the other purchase clicks; the else branch shows them
        // again when no transaction results.
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        WeaponsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.ClipSize);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);

            _EventCategory = "Weapons";
            _EventAction = "Upgraded";
            _EventLabel = GetWeaponName(_playerCar.weapon.weaponType);
            _EventLabel2 = "Clip Size";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }
    
    void DamageUpgradeOnClick()
    {
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        WeaponsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.Damage);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);

            _EventCategory = "Weapons";
            _EventAction = "Upgraded";
            _EventLabel = GetWeaponName(_playerCar.weapon.weaponType);
            _EventLabel2 = "Damage";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }
    
    void ReloadTimeUpgradeOnClick()
    {
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        WeaponsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.ReloadTime);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);
            
            _EventCategory = "Weapons";
            _EventAction = "Upgraded";
            _EventLabel = GetWeaponName(_playerCar.weapon.weaponType);
            _EventLabel2 = "Reload Time";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }

#endregion

#region CarSelection Button Methods

	void CarBackOnClick()
	{
        AudioController.instance.PlayButtonSound();
		
		// An unowned car on display is reverted to the saved car before the panel is hidden.
		SaveSelectedCar();
		_selectCarUI.SetActive(false);
		_mainUI.SetActive(true);
        ResetCamera(false);
	}

    void CarBuyOnClick()
    {
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        CarsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        // The product ID is the name of the car type on display.
        currentTransaction = ZombieStore.instance.BuyZombieProduct(_selectedCarType.ToString(), 1, true);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);
            
            _EventCategory = "Cars";
            _EventAction = "Purchased";
            _EventLabel = GetCarName(_selectedCarType);
        }
    }
	
	void CarPreviousOnClick()
	{
        AudioController.instance.PlayButtonSound();
		// ChangeCar respawns the car before the buy button is re-evaluated for it.
		ChangeCar(-1);
        UpdateBuyCarButton();
        // A locked seasonal car is skipped by calling this method again. The check reads the type
        // from the spawned car but looks up ownership by _selectedCarType, which ChangeCar keeps
        // equal to it.
        if (!_isHalloween && _playerCar.getCarType() == ePlayerCarType.CarHalloween) 
        {
            CarProduct product = Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;
            if (!product.IsBought()) {
                CarPreviousOnClick();
            }
        }
        if(!_isXmas && _playerCar.getCarType() == ePlayerCarType.CarSleigh) 
        {
            CarProduct product = Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;
            if (!product.IsBought())
                CarPreviousOnClick();
        }
		// Slides the car carousel one slot to the right to follow the previous car.
		StopCoroutine(MoveCarsBarOffset(false));
		StartCoroutine(MoveCarsBarOffset(false));
	}
	
	void CarNextOnClick()
	{
        AudioController.instance.PlayButtonSound();
		ChangeCar(1);
        UpdateBuyCarButton();
        if (!_isHalloween && _playerCar.getCarType() == ePlayerCarType.CarHalloween) 
        {
            CarProduct product = Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;
            if (!product.IsBought()) {
                CarNextOnClick();
            }
        }
        if(!_isXmas && _playerCar.getCarType() == ePlayerCarType.CarSleigh) 
        {
            CarProduct product = Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;
            if (!product.IsBought())
                CarNextOnClick();
        }
		// Slides the car carousel one slot to the left to follow the next car.
		StopCoroutine(MoveCarsBarOffset(true));
		StartCoroutine(MoveCarsBarOffset(true));
	}

	/// <summary>
	/// The color buttons only play the click sound.
	/// </summary>
	void CarPreviousColorOnClick()
	{
        AudioController.instance.PlayButtonSound();
	}
	
	void CarNextColorOnClick()
	{
        AudioController.instance.PlayButtonSound();
	}

    void WeightUpgradeOnClick()
    {
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        CarsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        // Car upgrades are bought for the car on display; the upgrade panels are visible only for
        // owned cars, because UpdateBuyCarButton hides them otherwise.
        currentTransaction = ZombieStore.instance.BuyCarUpgrade(_selectedCarType, eCarUpgradeType.Weight);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);
            
            _EventCategory = "Cars";
            _EventAction = "Upgraded";
            _EventLabel = GetCarName(_selectedCarType);
            _EventLabel2 = "Weight";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }

    void HandlingUpgradeOnClick()
    {
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        CarsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        currentTransaction = ZombieStore.instance.BuyCarUpgrade(_selectedCarType, eCarUpgradeType.Handling);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);
            
            _EventCategory = "Cars";
            _EventAction = "Upgraded";
            _EventLabel = GetCarName(_selectedCarType);
            _EventLabel2 = "Handling";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }

    void ArmorUpgradeOnClick()
    {
        CarUpgradePivot.SetActive(false);
        WeaponUpgradePivot.SetActive(false);
        CarsBar.SetActive(false);
        AudioController.instance.PlayButtonSound();
        currentTransaction = ZombieStore.instance.BuyCarUpgrade(_selectedCarType, eCarUpgradeType.Armor);
        if (currentTransaction != null)
        {
            ShowGUIConfirm(true);
            
            _EventCategory = "Cars";
            _EventAction = "Upgraded";
            _EventLabel = GetCarName(_selectedCarType);
            _EventLabel2 = "Armor";
        }
        else
        {
            ShowGUIConfirm(false);
        }
    }
#endregion

    void AcceptProductTransactionOnClick()
    {
        AudioController.instance.PlayButtonSound();
        
        // The currency is looked up from the store's product rather than from the transaction, and
        // its stock is compared with the transaction price; stock equal to the price is enough.
        string currencyId = ZombieStore.instance.FindZombieProduct(currentTransaction.Product.Id).CurrencyId;

        // verificando si tiene suficiente para la transaccion
        if(ZombieStore.instance.FindCurrency(currencyId).Stock >= currentTransaction.Price)
        {
            // realiza la compra y equipa en caso de comprar
            if (ZombieStore.instance.BuyTransactionVirtual(currentTransaction))
            {
                // Reloads armor and weapon so the spawned car shows what was just bought or
                // upgraded.
                _playerCar.LoadArmor();
                _playerCar.LoadWeapon();

                if (_isInCarSelection) ResetCamera(true);
                // checando achievements
                CheckAchievements();
                
                AnalyticsController.instance.SaveEvent(_EventCategory, _EventAction, _EventLabel, 1);
                if (_EventLabel2 != string.Empty)
                    AnalyticsController.instance.SaveEvent(_EventCategory, _EventAction, _EventLabel2, 1);
                
                // Purchases also set custom dimension 3 for cars and 4 for anything else.
                if (_EventAction == "Purchased")
                    AnalyticsController.instance.SaveCustomDimension(_EventCategory == "Cars" ? 3 : 4, _EventLabel);
            }
            // The dialog closes whether BuyTransactionVirtual succeeded or not.
            ShowGUIConfirm(false);

            _EventCategory = string.Empty;
            _EventAction = string.Empty;
            _EventLabel = string.Empty;
            _EventLabel2 = string.Empty;
        }
        else // If there are not sufficient coins
        {
            _guiConfirmProduct.SetActive(false);
            // The not-enough dialog shows its buttons only when the missing currency is Cash, the
            // currency the rewarded ad pays.
            ShowGUINotEnough(true, currencyId == "Cash");
            
            _EventCategory = string.Empty;
            _EventAction = string.Empty;
            _EventLabel = string.Empty;
            _EventLabel2 = string.Empty;
        }

    }

    void CancelProductTransactionOnClick()
    {
        AudioController.instance.PlayButtonSound();

        _EventCategory = string.Empty;
        _EventAction = string.Empty;
        _EventLabel = string.Empty;
        _EventLabel2 = string.Empty;
        
        // Drops the pending purchase so nothing can accept it later.
        currentTransaction = null;
        ShowGUIConfirm(false);
        if (_selectWeaponUI.activeSelf)
        {
            UpdateBuyWeaponButton();
        }
        else if (_selectCarUI.activeSelf)
        {
            UpdateBuyCarButton();
        }
    }

    void AcceptRewardedOnClick()
    {
        AudioController.instance.PlayButtonSound();
        _guiRewarded.SetActive(false);
        // ShowGUIConfirm(false) restores the normal screen after the reward popup.
        ShowGUIConfirm(false);
    }

    void AcceptRewardFailedOnClick()
    {
        AudioController.instance.PlayButtonSound();
        _guiRewardFailed.SetActive(false);
        ShowGUIConfirm(false);
    }

    void AcceptVideoRewardOnClick()
    {
        // Does nothing when no rewarded ad is ready, which leaves the not-enough dialog open.
        // Otherwise it drops the pending transaction, hides the dialog and starts the ad; the
        // payout happens in onAdRewardedClosed.
        if (IxviRo.GetInstance().IsRewardedAdAvailableToShow())
        {
            _videoCash = true;
            AudioController.instance.PlayButtonSound();
            currentTransaction = null;
            _guiNotEnough.Hide();
            IxviRo.GetInstance().SetAdReward(5000);
            IxviRo.GetInstance().ShowRewardedAd(string.Empty);
        }
    }

    void Go_StoreOnClick()
    {
        AudioController.instance.PlayButtonSound();
        // Opens the in-app store GUI and closes the not-enough dialog behind it.
        GuiManager.instance.ChangeGUI(GUIType.InAppStore, null);
        _guiNotEnough.Hide();
    }

    public void AcceptYourMediocrityOnClick()
    {
        // Cancels the pending transaction, then hides the not-enough dialog, which also restores
        // the screen through ShowGUIConfirm(false).
        CancelProductTransactionOnClick();
        ShowGUINotEnough(false, true);
        if (_selectWeaponUI.activeSelf)
        {
            UpdateBuyWeaponButton();
        }
        else if (_selectCarUI.activeSelf)
        {
            UpdateBuyCarButton();
        }
    }

    void CheckAchievements()
    {
        // achievements
        if (currentTransaction.Product.GetType() == typeof(CarProduct))
        {
            _boughtCarsCount++;
            Configuration.Instance.SetOwnedCars(_boughtCarsCount);
        }
        else if (currentTransaction.Product.GetType() == typeof(WeaponProduct))
        {
            _boughtWeaponsCount++;
            Configuration.Instance.SetOwnedWeapons(_boughtWeaponsCount);
        }
    }

    public void HideGUIConfirm()
    {
        ShowGUIConfirm(false);
    }

    /// <summary>
    /// true fills and opens the confirm dialog for currentTransaction, which must be set, and hides
    /// the buy buttons, main UI, upgrade panels and arrows. false restores the pivots, bars, main
    /// UI and arrows and re-evaluates the buy button for whichever stage is open.
    /// </summary>
    void ShowGUIConfirm(bool value)
    {
        if (value)
        {
            string lblConfirm = BxNativeLanguage.Instance.GetLanguageValue("lblConfirm");
            _guiConfirmText.ResizeText();
            _guiConfirmText.SetFont();

            // Special case for Spain language culture treatment.
            if (Configuration.Instance.currentLanguage == 3)
            {
                System.Globalization.CultureInfo spanishCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es");
                // # is replaced by the price in n0 format, with grouped thousands and no decimals:
                // 12500 becomes 12.500 under es and 12,500 under an English culture.
                lblConfirm = lblConfirm.Replace("#", currentTransaction.Price.ToString("n0", spanishCulture));
            }
            else
            {
                lblConfirm = lblConfirm.Replace("#", currentTransaction.Price.ToString("n0", Configuration.Instance.currentCulture));
            }
            
            // $ is replaced by an inline quad tag for the currency icon; GiftBox uses its own size
            // and offset.
            if ((currentTransaction.Product as ZombieProduct).CurrencyId == "GiftBox")
            {
                lblConfirm = lblConfirm.Replace("$", "<quad material=1 size=100  x=-.15 y=-.17 width=0.68 height=1.0 />");
            }
            else
            {
                lblConfirm = lblConfirm.Replace("$", "<quad material=1 size=00  x=.66 y=1.4 width=.76 height=.45 />");
            }
            
            _guiConfirmText.text.text = lblConfirm;
            _guiConfirmProduct.SetActive(true);
            _buyCarButton.SetActive(false);
            _buyWeaponButton.SetActive(false);
            _mainUI.SetActive(false);
            foreach (GuiUpgradeController upgradeController in weaponUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(false);
            }
            foreach (GuiUpgradeController upgradeController in _carUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(false);
            }
            foreach (GameObject arrowObject in _arrowObjects)
            {
                arrowObject.SetActive(false);
            }
        }
        else
        {
            CarUpgradePivot.SetActive(true);
            WeaponUpgradePivot.SetActive(true);
            CarsBar.SetActive(true);
            WeaponsBar.SetActive(true);
            _mainUI.SetActive(true);
            _guiConfirmProduct.SetActive(false);
            foreach (GameObject arrowObject in _arrowObjects)
            {
                arrowObject.SetActive(true);
            }
            if (_selectWeaponUI.activeSelf)
            {
                UpdateBuyWeaponButton();
            }
            else if (_selectCarUI.activeSelf)
            {
                UpdateBuyCarButton();
            }
        }
    }

    /// <summary>
    /// showButtons is passed to the dialog's Show. Hiding goes through ShowGUIConfirm(false) so the
    /// rest of the screen is restored.
    /// </summary>
    void ShowGUINotEnough(bool value, bool showButtons = true)
    {
        if (value)
        {
            _guiConfirmProduct.SetActive(false);
            _buyCarButton.SetActive(false);
            _buyWeaponButton.SetActive(false);
            _mainUI.SetActive(false);
            foreach (GuiUpgradeController upgradeController in weaponUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(false);
            }
            foreach (GuiUpgradeController upgradeController in _carUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(false);
            }
            foreach (GameObject arrowObject in _arrowObjects)
            {
                arrowObject.SetActive(false);
            }
            _guiNotEnough.Show(showButtons);
        }
        else
        {
            _guiNotEnough.Hide();
            ShowGUIConfirm(false);
        }
    }
    
    void SaveSelectedCar()
    {
        CarProduct product = Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;
        // Only an owned car is written to Configuration. An unowned one is replaced by the saved
        // car, which respawns it; in only-Xmas mode it stays on display and is not saved.
        if (product.IsBought())
        {
            Configuration.Instance.setPlayerCarType(_selectedCarType);
        }
        else if (!_onlyXmasItems)
        {
            _selectedCarType = Configuration.Instance.getPlayerCarType();
            CreateCar(_selectedCarType);
        }
    }

    void SaveSelectedWeapon()
    {
        WeaponProduct product = Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;
        // In only-Xmas mode ownership is checked on SnowCannon rather than on the weapon shown,
        // but the index saved is still the one of the weapon on the car.
        if (_onlyXmasItems)
        {
            product = Store.Current.FindProduct(eWeaponType.SnowCannon.ToString()) as WeaponProduct;
        }

        if (product.IsBought())
        {
            Configuration.Instance.SetWeaponIndex(_playerCar.currentWeaponIndex);
        }
        else if (!_onlyXmasItems)
        {
            // Reverting an unowned weapon reloads it on the car from the saved index.
            _playerCar.currentWeaponIndex = Configuration.Instance.GetWeaponIndex();
            _playerCar.LoadArmor();
            _playerCar.LoadWeapon();
        }
    }
    
    void UpdateBuyCarButton()
    {
        CarProduct product = Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;
        // An owned car hides the buy button, enables Next and initializes each upgrade panel for
        // it. Otherwise Next is hidden so an unowned car cannot be taken forward, the price and
        // currency icon are filled in, and the upgrade panels are hidden.
        if(product.IsBought())
        {
            _buyCarButton.SetActive(false);
            nextButton.SetActive(true);
            foreach (GuiUpgradeController upgradeController in _carUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(true);
                upgradeController.Init(_selectedCarType.ToString());
            }
        }
        else
        {
            nextButton.SetActive(false);
            // Special case for Spain language culture treatment.
            if (Configuration.Instance.currentLanguage == 3)
            {
                System.Globalization.CultureInfo spanishCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es");
                priceTexts[0].text = product.Price.ToString("n0", spanishCulture);
            }
            else
            {
                priceTexts[0].text = product.Price.ToString("n0", Configuration.Instance.currentCulture);
            }

            if (product.CurrencyId == "GiftBox")
            {
                // The sprite is reassigned only when it differs from the one already shown.
                if (priceIcons[0].sprite != _currencySprites[1])
                {
                    priceIcons[0].sprite = _currencySprites[1];
                }
            } 
            else
            {
                if (priceIcons[0].sprite != _currencySprites[0])
                {
                    priceIcons[0].sprite = _currencySprites[0];
                }
            }
            _buyCarButton.SetActive(true);
            foreach (GuiUpgradeController upgradeController in _carUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(false);
            }
        }

    }

    void UpdateBuyWeaponButton()
    {
        // Same logic as UpdateBuyCarButton for the current weapon, using element 1 of priceTexts
        // and priceIcons.
        WeaponProduct product = Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as WeaponProduct;
        if(product.IsBought())
        {
            _buyWeaponButton.SetActive(false);
            nextButton.SetActive(true);
            foreach (GuiUpgradeController upgradeController in weaponUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(true);
                upgradeController.Init(_playerCar.weapon.weaponType.ToString());
            }
        }
        else
        {
            nextButton.SetActive(false);
            // Special case for Spain language culture treatment.
            if (Configuration.Instance.currentLanguage == 3)
            {
                System.Globalization.CultureInfo spanishCulture = System.Globalization.CultureInfo.CreateSpecificCulture("es");
                priceTexts[1].text = product.Price.ToString("n0", spanishCulture);
            }
            else
            {
                priceTexts[1].text = product.Price.ToString("n0", Configuration.Instance.currentCulture);
            }

            if (product.CurrencyId == "GiftBox")
            {
                if (priceIcons[1].sprite != _currencySprites[1])
                {
                    priceIcons[1].sprite = _currencySprites[1];
                }
            }
            else
            {
                if (priceIcons[1].sprite != _currencySprites[0])
                {
                    priceIcons[1].sprite = _currencySprites[0];
                }
            }
            _buyWeaponButton.SetActive(true);
            foreach (GuiUpgradeController upgradeController in weaponUpgradeUIs)
            {
                upgradeController.gameObject.SetActive(false);
            }
        }
    }
    
    void LoadCarUpgrades()
    {
        // Each panel receives the product ID of the car on display.
        foreach (GuiUpgradeController upgradeController in _carUpgradeUIs)
        {
            upgradeController.Init(_selectedCarType.ToString());
        }
    }

    void LoadWeaponUpgrades()
    {
        foreach (GuiUpgradeController upgradeController in weaponUpgradeUIs)
        {
            upgradeController.Init(_playerCar.weapon.weaponType.ToString());
        }
    }

	void AreaRotationOnPointerHold(DragEventArgs pointerDrag)
	{
		// Holding on the rotation area turns the orbit camera script back on.
		_mainCameraDrag.enabled = true;
	}
	
	void ChangeCar(int jump)
	{
		// Enum arithmetic moves by jump; results of 16 or above wrap to CarF150 and results below
		// 0 wrap to CarKFZ, so the list has 16 entries, the same count used in Start.
		_selectedCarType = _selectedCarType + jump;
		if ((int)_selectedCarType >= 16)
		{
		    _selectedCarType = ePlayerCarType.CarF150;
	    }
		else if ((int)_selectedCarType < 0)
		{
			_selectedCarType = ePlayerCarType.CarKFZ;
		}
		CreateCar(_selectedCarType);
	}

    void AdjustSelectedCar()
    {
        for (int i = 0; i < (int)_selectedCarType; i++)
        {
            float[] tempCarPos = new float[_carSprites.Length];
            float[] carPos = new float[_carSprites.Length];

            for (int k = 0; k < tempCarPos.Length; k++)
            {
                tempCarPos[k] = _carSprites[k].transform.localPosition.x;
                carPos[k] = tempCarPos[k] - imageSeparation;
                
                _carSprites[i].transform.localPosition = new Vector3(carPos[i], _carSprites[i].transform.localPosition.y, _carSprites[i].transform.localPosition.z);

                // A sprite pushed more than half the carousel width plus 0.5 to the left is moved
                // to the right end.
                if (_carSprites[i].transform.localPosition.x < -(_carSprites.Length / 2 * imageSeparation) - 0.5f)
                {
                    _carSprites[i].transform.localPosition = new Vector3(_carSprites.Length / 2 * imageSeparation, _carSprites[i].transform.localPosition.y, _carSprites[i].transform.localPosition.z);
                }
            }
        }
    }
    
    private IEnumerator MoveCarsBarOffset(bool next)
    {
        // Names and change buttons are hidden during the slide, so no bar tap or arrow click can
        // start another change until it ends.
        CarNames.SetActive(false);
        _ChangeCarButtons.SetActive(false);

        // time counts down from 1 at five units per second, so the slide lasts about 0.2 seconds.
        float time = 1.0f;

        float[] initialPosition = new float[_spritesNumber];
        float[] targetPosition = new float[_spritesNumber];

        for (int i = 0; i < _spritesNumber; i++)
        {
            initialPosition[i] = _carSprites[i].transform.localPosition.x;
            if (next)
            {
                targetPosition[i] = initialPosition[i] - imageSeparation;
            }
            else
            {
                targetPosition[i] = initialPosition[i] + imageSeparation;
            }
        }
        
        while (time > 0)
        {
            time -= Time.deltaTime * 5.0f;

            for (int i = 0; i < _spritesNumber; i++)
            {
                // Lerping from target to initial by time moves each sprite from its start toward
                // its target; Mathf.Lerp clamps t, so the last frame, when time drops below 0,
                // lands it exactly on target.
                _carSprites[i].transform.localPosition = new Vector3(Mathf.Lerp(targetPosition[i], initialPosition[i], time), _carSprites[i].transform.localPosition.y, _carSprites[i].transform.localPosition.z);
            }
            yield return null;
        }

        for (int i = 0; i < initialPosition.Length; i++)
        {
            int value = 0;
            if (_carXmasEnabled != _carHalloweenEnabled)
            {
                if (_carHalloweenEnabled || _carXmasEnabled)
                {
                    value = 1;
                }
            }

            // After a next slide, sprites past the left limit go to the right end; after a
            // previous slide, sprites past +half*separation + 0.5 go to the left end. Example with
            // 14 sprites, value 0 and separation s: the right limit is 7s + 0.5, so a sprite at 8s
            // moves to -7s + s = -6s.
            if (next)
            {
                if (_carSprites[i].transform.localPosition.x < -((_spritesNumber-value) / 2 * imageSeparation) - 0.5f + (imageSeparation))
                {
                    _carSprites[i].transform.localPosition = new Vector3(_spritesNumber / 2 * imageSeparation, _carSprites[i].transform.localPosition.y, _carSprites[i].transform.localPosition.z);
                }
            }
            else
            {
                if (_carSprites[i].transform.localPosition.x > _spritesNumber / 2 * imageSeparation + 0.5f)
                {
                    _carSprites[i].transform.localPosition = new Vector3(-(_spritesNumber-value) / 2 * imageSeparation + (imageSeparation), _carSprites[i].transform.localPosition.y, _carSprites[i].transform.localPosition.z);
                }
            }
        }

        CarNames.SetActive(true);
        _ChangeCarButtons.SetActive(true);
    }
    
    private IEnumerator MoveWeaponsBarOffset(bool next)
    {
        // Same slide as MoveCarsBarOffset, applied to the weapon sprites; the left limit has no +
        // imageSeparationW term.
        WeaponsNames.SetActive(false);
        _ChangeWeaponButtons.SetActive(false);

        float time = 1.0f;

        float[] initialPosition = new float[_spritesNumberW];
        float[] targetPosition = new float[_spritesNumberW];

        for (int i = 0; i < _spritesNumberW; i++)
        {
            initialPosition[i] = _weaponSprites[i].transform.localPosition.x;
            if (next)
            {
                targetPosition[i] = initialPosition[i] - imageSeparationW;
            }
            else
            {
                targetPosition[i] = initialPosition[i] + imageSeparationW;
            }
        }

        while (time > 0)
        {
            time -= Time.deltaTime * 5.0f;

            for (int i = 0; i < _spritesNumberW; i++)
            {
                _weaponSprites[i].transform.localPosition = new Vector3(Mathf.Lerp(targetPosition[i], initialPosition[i], time), _weaponSprites[i].transform.localPosition.y, _weaponSprites[i].transform.localPosition.z);
            }
            yield return null;
        }

        for (int i = 0; i < initialPosition.Length; i++)
        {
            int value = 0;
            if (_weaponXmasEnabled != _weaponHalloweenEnabled)
            {
                if (_weaponXmasEnabled || _weaponHalloweenEnabled)
                {
                    value = 1;
                }
            }

            if (next)
            {

                if (_weaponSprites[i].transform.localPosition.x < -((_spritesNumberW - value) / 2 * imageSeparationW) - 0.5f)
                {
                    _weaponSprites[i].transform.localPosition = new Vector3(_spritesNumberW / 2 * (imageSeparationW), _weaponSprites[i].transform.localPosition.y, _weaponSprites[i].transform.localPosition.z);
                }
            }
            else
            {
                if (_weaponSprites[i].transform.localPosition.x > _spritesNumberW / 2 * imageSeparationW + 0.5f)
                {
                    _weaponSprites[i].transform.localPosition = new Vector3(-(_spritesNumberW - value) / 2 * (imageSeparationW), _weaponSprites[i].transform.localPosition.y, _weaponSprites[i].transform.localPosition.z);
                }
            }
        }
        
        // The weapon name is refreshed only once the slide has ended.
        RenameWeapon();
        _ChangeWeaponButtons.SetActive(true);
        WeaponsNames.SetActive(true);
    }


    private void CreateCar(ePlayerCarType carType)
    {
        // The old car's reference is cleared before Destroy, which removes the object only at the
        // end of the frame, so nothing later in this call reaches the outgoing car.
        if (_playerCar != null)
		{
			GameObject _carGo = _playerCar.gameObject;
			_playerCar = null;
			Destroy(_carGo);
		}
		

        // Spawns the car 1.2 units above the base, turned 135 degrees about Y.
        GameObject c = Instantiate(PrefabsList.instance.getPlayerCar(carType), carBase.position + Vector3.up * 1.2f, Quaternion.Euler(0, 135, 0));
        _playerCar = c.GetComponent<CarController>();
        // Freezing X and Z position and all rotation lets the car move only vertically, so it
        // settles onto the base without sliding or tipping.
        _playerCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		_playerCar.transform.parent = carBase;

        // Armor and weapon are loaded before RenameWeapon, which reads the loaded weapon's type.
        _playerCar.LoadArmor();
        _playerCar.LoadWeapon();
        RenameWeapon();

        // The LightProbeFix component is removed and every renderer stops using light probes, so
        // the preview's lighting ignores the scene's probes.
        Destroy(_playerCar.GetComponentInChildren<LightProbeFix>());

        foreach (Transform child in _playerCar.GetComponentsInChildren<Transform>())
        {
            foreach (Renderer renderer in child.GetComponentsInChildren<Renderer>())
            {
                renderer.useLightProbes = false;
                renderer.probeAnchor = null;
            }
        }

        // The camera is re-aimed because two car types use a different height and distance.
        ResetCamera(true);
        CarNames.GetComponent<TextMesh>().text = GetCarName(_playerCar.getCarType());
    }
    
    private void RenameWeapon()
    {
        WeaponsNames.GetComponent<TextMesh>().text = GetWeaponName(_playerCar.weapon.weaponType);
    }
    
    private string GetCarName(ePlayerCarType id)
    {
        // Searches from the end, so when two entries share an id the later one wins; with no match
        // an empty string is returned and reaches labels and analytics as it is.
        for (int i = carNames.Length - 1; i >= 0; i--)
        {
            if (carNames[i].id == id)
            {
                return carNames[i].name;
            }
        }
        return string.Empty;
    }
    
    private string GetWeaponName(eWeaponType id)
    {
        for (int i = weaponNames.Length - 1; i >= 0; i--)
        {
            if (weaponNames[i].id == id)
            {
                return weaponNames[i].name;
            }
        }
        return string.Empty;
    }
    

    
    #region BxListener

    /// <summary>
    /// The other listener callbacks need no action in this scene.
    /// </summary>
    public void onAdLoadClosed()
    {
    }

    public void onAdWinClosed()
    {
    }

    public void onAdLoseClosed()
    {
    }

    public void onAdExitClosed()
    {
    }

    public void onAdRewardedClosed(bool success)
    {
        // Only an ad started by AcceptVideoRewardOnClick pays out, and the flag is cleared on both
        // outcomes.
        if (_videoCash)
        {
            if (success)
            {
                _videoCash = false;
                ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), Configuration.Instance.coinsForVideo);
                _guiRewarded.SetActive(true);
                MultilanguageTextMesh rewardText = _guiRewarded.GetComponentInChildren<MultilanguageTextMesh>();
                rewardText.UpdateText();
                // The localized text is refreshed first so its format placeholder is filled with
                // coinsForVideo in N0 format.
                rewardText.text.text = string.Format(rewardText.text.text, Configuration.Instance.coinsForVideo.ToString("N0", Configuration.Instance.currentCulture));
            }
            else
            {
                _videoCash = false;
                _guiRewardFailed.SetActive(true);
            }
        }
        // The not-enough dialog is shown with its buttons after every rewarded-ad close, whatever
        // the flag or the result.
        _guiNotEnough.Show(true);
    }

    public void onConsentResult(bool hasChanged, bool currentValue, bool restartApp)
    {
    }

    #endregion
}
