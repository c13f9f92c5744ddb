/*
 * A word that falls toward the lose line while the player types it letter by letter. SetText
 * builds one hidden Letter per character and reveals them after a delay. CheckLetter advances
 * through the letters and clears the word once it is complete. Update moves the word down and ends
 * the game when it reaches the line. Current is a static slot that is cleared when a word is
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Enums;
using QualeMex.Assets.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;


public class Word : MonoBehaviour
{
	public static Word Current;
	
	public List<Letter> Letters = new List<Letter>();
	public double AdditionalSpeed;

	public string Text;
	
	private RectTransform _rectTransform;
	private Vector2 _startPosition;
	private Coroutine _coroutine;
	private bool _active;

	private int _currentLetterIndex;

	private void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();
		// The position captured here is where every new word restarts.
		_startPosition = _rectTransform.anchoredPosition;
	}

	public Letter CurrentLetter
	{
		// The index stays below Letters.Count, because completing the word clears the list and
		// resets the index.
		get { return Letters.Count > 0 ? Letters[_currentLetterIndex] : null; }
	}

	public bool CheckLetter(string key)
	{
		if (CurrentLetter == null)
		{
			return false;
		}
		
		// A wrong key changes nothing and returns false.
		if (key != CurrentLetter.LetterText.text)
		{
			return false;
		}

		CurrentLetter.LetterText.color = Color.yellow;
		
		_currentLetterIndex += 1;

		if (_currentLetterIndex >= Letters.Count)
		{
			Current = null;
			Clear();
			
			var explode = Instantiate(Singleton<GuiManager>.Instance.GetPrefab("Explosion Effect Animation"), transform).gameObject;
			
			explode.transform.localPosition = Vector2.zero;
			explode.transform.parent = transform.parent;
			
			Destroy(explode, 0.5f);
			InGamePanel.Instance.AddWpm();
			// Plays sound group 1 with a random clip, since no index is given.
			Singleton<AudioManager>.Instance.PlaySfx(1);
        }
		return true;
	}

	public void SetText(string text)
	{
		// Words are only set while the game is in the Start state.
		if (GameManager.GameState != GameStateEnum.Start)
		{
			return;
		}
		
		Text = text;

		if (_coroutine != null)
		{
			StopCoroutine(_coroutine);
		}

		if (_rectTransform == null)
		{
			return;
		}
		
		_rectTransform.anchoredPosition = _startPosition;
		Clear();

		foreach (var letter in text)
		{
			var instantiated = Instantiate(Singleton<GuiManager>.Instance.GetPrefab<Letter>(), transform);
			instantiated.LetterText.text = letter.ToString();
			Letters.Add(instantiated);
			instantiated.gameObject.SetActive(false);
		}

		gameObject.SetActive(true);
		_coroutine = StartCoroutine(SetTextEnumerator(text));
	}

	private IEnumerator SetTextEnumerator(string text)
	{
		// The delay is 0.2 s per character, e.g. 10 letters wait 2 s before appearing and starting
		// to fall.
		yield return new WaitForSeconds(text.Length / 5f);
		_active = true;
		foreach (var letter in Letters)
		{
			letter.gameObject.SetActive(true);
		}
	}

	private void Clear()
	{
		_currentLetterIndex = 0;
		foreach (var letter in Letters)
		{
			Destroy(letter.gameObject);
		}
		
		Letters.Clear();
		gameObject.SetActive(false);
		_active = false;
	}

	private void Update()
	{
		if (!_active)
		{
			return;
		}

		if (InGamePanel.Instance.IsLose)
		{
			return;
		}
		
		// Keeps falling while the bottom edge (height scaled from a 1280-pixel screen) is above
		// the lose line.
		if (_rectTransform.position.y - (_rectTransform.sizeDelta.y * (Screen.height / 1280f)) > InGamePanel.Instance.LoseLine.position.y)
		{
			// Speed scales with screen height from a 480-pixel base: at 960 pixels it is 40 units
			// per second plus AdditionalSpeed.
			_rectTransform.position += Vector3.down * Time.deltaTime * (20 * (Screen.height / 480f) + (float)AdditionalSpeed);
		}
		else
		{
			InGamePanel.Instance.Lose();
			Clear();
		}
	}
}
