using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen load screen with a status message and an optional progress bar with its percentage;
/// LoadScreenManager feeds the progress while media and catalogs download.
/// </summary>
public class FormLoadScreen : FormBase
{
	public static FormLoadScreen Instance;

	/// <summary>
	/// Status line; the text it holds in the scene is the default shown on each Show.
	/// </summary>
	public Text MessageText;
	/// <summary>
	/// Parent of the progress bar and percentage, hidden when no progress is shown.
	/// </summary>
	public GameObject ProgressRoot;
	/// <summary>
	/// Filled from the left: its right anchor follows the fraction complete.
	/// </summary>
	public RectTransform ProgressBarFill;
	public Text PercentText;

	private string _defaultMessage;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;

		_defaultMessage = MessageText.text;
	}

	/// <summary>
	/// Starts from the default message and 0%, so nothing is left over from the previous load.
	/// </summary>
	public void Show(bool showProgress)
	{
		SetShowProgress(showProgress);
		ShowMessage(_defaultMessage);
		SetPercentComplete(0f);

		Show();
	}

	public void SetShowProgress(bool showProgress)
	{
		ProgressRoot.SetActive(showProgress);
	}

	/// <summary>
	/// Takes a fraction from 0 to 1, e.g. 0.425 shows "43%".
	/// </summary>
	public void SetPercentComplete(float percentComplete)
	{
		percentComplete = Mathf.Clamp01(percentComplete);

		ProgressBarFill.anchorMax = new Vector2(percentComplete, ProgressBarFill.anchorMax.y);
		PercentText.text = Mathf.RoundToInt(percentComplete * 100) + "%";
	}

	public void ShowMessage(string message)
	{
		MessageText.text = message;
	}
}
