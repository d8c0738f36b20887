/// <summary>
/// Shows a localized string on a TextMesh, keeping one LanguageSetting per language index and
/// selecting it with Configuration.Instance.currentLanguage. Awake caches the TextMesh and
/// MeshRenderer, clears each setting's initialized flag, resolves the current language's text and
/// subscribes UpdateText to OnLanguageChanged; OnDestroy unsubscribes it. InitLanguage looks up
/// _stringID through BxNativeLanguage and stores the result in the current language's setting. If
/// the lookup returns an empty string or "-", it stores _stringID itself. UpdateText then applies
/// that setting's font, material, character size and text to the mesh.
/// </summary>
[System.Serializable]
public class LanguageSetting
{
	public string languageID;

	private string _text;

	public float characterSize;

	public float lineSpacing = 1f;

	public UnityEngine.Font font;

	public UnityEngine.Material fontMaterial;

	public bool initialized;

	public string text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;
		}
	}
}
public class MultilanguageTextMesh : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private string _stringID;

	[UnityEngine.SerializeField]
	private LanguageSetting[] _languageSettings;

	private UnityEngine.TextMesh _text;

	private UnityEngine.MeshRenderer _meshRenderer;

	[UnityEngine.SerializeField]
	private bool _updateOnEnable = true;

	public string stringID
	{
		get
		{
			return _stringID;
		}
		set
		{
			// Only a changed ID clears the flags and reruns InitLanguage. Assigning the same ID
			// changes nothing else.
			if (value != _stringID)
			{
				foreach (LanguageSetting languageSetting in _languageSettings)
				{
					languageSetting.initialized = false;
				}
				_stringID = value;
				InitLanguage();
			}
			else
			{
				_stringID = value;
			}
		}
	}

	public UnityEngine.TextMesh text
	{
		get
		{
			// The lazy lookup lets callers use this property before Awake has cached the
			// component.
			if (_text == null)
			{
				_text = GetComponent<UnityEngine.TextMesh>();
			}
			return _text;
		}
	}

	private UnityEngine.MeshRenderer meshRenderer
	{
		get
		{
			if (_meshRenderer == null)
			{
				_meshRenderer = GetComponent<UnityEngine.MeshRenderer>();
			}
			return _meshRenderer;
		}
	}

	private void Awake()
	{
		if (_text == null)
		{
			_text = GetComponent<UnityEngine.TextMesh>();
		}
		if (_meshRenderer == null)
		{
			_meshRenderer = GetComponent<UnityEngine.MeshRenderer>();
		}
		foreach (LanguageSetting languageSetting in _languageSettings)
		{
			languageSetting.initialized = false;
		}
		InitLanguage();
		Configuration.OnLanguageChanged += UpdateText;
	}

	private void OnDestroy()
	{
		Configuration.OnLanguageChanged -= UpdateText;
	}

	private void OnEnable()
	{
		if (_updateOnEnable)
		{
			InitLanguage();
			UpdateText();
		}
	}

	private void InitLanguage()
	{
		// An empty ID leaves every setting untouched, and UpdateText also skips it, so the mesh
		// keeps whatever text it already has.
		if (_stringID.Equals(string.Empty))
		{
			return;
		}
		// Only the current language's setting is filled, whatever index UpdateText received.
		// _languageSettings needs an entry at every value currentLanguage can take.
		if (!_languageSettings[Configuration.Instance.currentLanguage].initialized)
		{
			string languageValue = BxNativeLanguage.Instance.GetLanguageValue(_stringID);
			if (!languageValue.Equals(string.Empty) && !languageValue.Equals("-"))
			{
				_languageSettings[Configuration.Instance.currentLanguage].text = languageValue;
			}
			else
			{
				_languageSettings[Configuration.Instance.currentLanguage].text = _stringID;
			}
		}
	}

	public void UpdateText()
	{
		UpdateText(Configuration.Instance.currentLanguage);
	}

	public void UpdateText(int languageIndex)
	{
		if (!_stringID.Equals(string.Empty))
		{
			SetFont(languageIndex);
			ResizeText(languageIndex);
			if (!_languageSettings[languageIndex].initialized)
			{
				InitLanguage();
			}
			text.text = _languageSettings[languageIndex].text;
		}
	}

	public void SetFont()
	{
		SetFont(Configuration.Instance.currentLanguage);
	}

	public void SetFont(int languageIndex)
	{
		if (_languageSettings[languageIndex].font != null)
		{
			text.font = _languageSettings[languageIndex].font;
		}
		if (_languageSettings[languageIndex].fontMaterial != null)
		{
			meshRenderer.material = _languageSettings[languageIndex].fontMaterial;
		}
	}

	public void ResizeText()
	{
		ResizeText(Configuration.Instance.currentLanguage);
	}

	public void ResizeText(int languageIndex)
	{
		text.characterSize = _languageSettings[languageIndex].characterSize;
		text.text = _languageSettings[languageIndex].text;
	}

	/// <summary>
	/// pauseStatus is ignored, so the text refreshes both when the app pauses and when it resumes.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		UpdateText();
	}
}
