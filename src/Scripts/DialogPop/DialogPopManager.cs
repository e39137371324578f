/*
 * Plays a scripted dialogue from a CSV resource. Show instantiates the prefab and passes the CSV
 * path and callbacks. Start parses the CSV into _talkData keyed by page and shows page 1 after 0.3
 * s. Each page sets the text, picks a side, plays its voice clip and scales the bubble in. It
 * hides after the clip ends or on a tap, and the next page follows 0.7 s later. Once the index
 * passes the page count, Close runs endcb and destroys the pop-up. Page numbers must run 1..Count
 * without gaps, because pages are looked up by a counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialogPopManager : UIManager
{

	/// <summary>
	/// One CSV row; sScale is both the X scale of the text background and the side selector (1
	/// means right side).
	/// </summary>
	private struct DataDialog
	{
		public string talkWords;
		public string musicpath;
		public int time;
		public int sScale;
	}

	protected string _csvPath;


	protected Action _endcb;
	protected Action<int> _playcb;
	protected Action<int> _stopcb;
	
	private Transform _pushOut;
	private Transform _skip;
	private Transform _textBg;
	private Transform _talkText;
	

	private Dictionary<int, DataDialog> _talkData;
	private float _delayTime;

	
	/// <summary>
	/// One-based; it matches the CSV "page" values, not row positions.
	/// </summary>
	private int _talkDataIndex = 1;

	/// <summary>
	/// True only while a bubble is fully scaled in, so taps during the scale-in or the gap between
	/// pages are ignored.
	/// </summary>
	private bool _isBtnNextCan = true;
	private Coroutine m_hideCoroutine;
	private Coroutine m_againCoroutine;

	public static void Show(string csvPath , Action endcb = null , Action<int> playcb = null , Action<int> stopcb = null)
	{
		GameObject resgo = Instantiate (ResourcesLoader.loadResources("DialogPop")) as GameObject;
		resgo.transform.GetComponent<Canvas> ().worldCamera = Camera.main;

		DialogPopManager manager = resgo.GetComponent<DialogPopManager>();
		// Instantiate already ran Awake, but Start runs later, so the CSV path is set before
		// loadCsvData reads it.
		manager.initListData(csvPath, endcb, playcb, stopcb);
	}

	public void initListData(string csvPath , Action endcb, Action<int> playcb, Action<int> stopcb)
	{
		_csvPath = csvPath;
		_endcb = endcb;
		_playcb = playcb;
		_stopcb = stopcb;
	}

	protected override void Awake()
	{
		base.Awake();
		
		_pushOut = _transform.Find("pushOut");
		
		// Starts collapsed so that the first showDialog scales it in from zero.
		_pushOut.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		_textBg = _pushOut.Find("TextBg");
		_talkText = _pushOut.Find("TalkText");
	}
	protected override void Start()
	{
		base.Start();
		_talkData = new Dictionary<int, DataDialog>();
		loadCsvData();
		StartCoroutine(StartShow());
	}

	protected override void OnEnable()
	{
		_pushOut.GetComponentInChildren<UIButtonDown>().AddListener(btnTouchListener);
	}

	protected override void OnDisable()
	{
		_pushOut.GetComponentInChildren<UIButtonDown>().RemoveListener(btnTouchListener);
	}

	void btnTouchListener()
	{
		if (_isBtnNextCan) {
			AudioManager.Instance.StopAll(false);

			// Cancels the pending auto-hide and next-page coroutines; otherwise they would run a
			// second time and skip a page.
			if(m_hideCoroutine != null)
				StopCoroutine(m_hideCoroutine);
			m_hideCoroutine = null;

			if(m_againCoroutine != null)
				StopCoroutine(m_againCoroutine);
			m_againCoroutine = null;

			hideDialog();
			AudioManager.Instance.PlaySoundEffect("Tools/button36");
		}
	}
	
	IEnumerator StartShow()
	{
		yield return new WaitForSeconds(0.3f);
		setDialogData();
	}
	
	void setDialogData()
	{	
		// With three pages, indices 1 to 3 are shown and index 4 closes the pop-up.
		if(_talkDataIndex <= _talkData.Count)
		{
			DataDialog dataDialog = _talkData[_talkDataIndex];
			_talkText.GetComponent<Text>().text = dataDialog.talkWords;
			_textBg.localScale = new Vector3(dataDialog.sScale, 1f, 1f);
			AudioClip clip = Resources.Load<AudioClip>(dataDialog.musicpath);
			AudioManager.Instance.PlaySoundEffect(clip,1,fadeTime:0.5f);
			// The bubble stays for the clip length plus 0.5 s; a 4 s clip hides after 4.5 s.
			_delayTime = clip.length + 0.5f;

			RectTransform rectTransform = _pushOut.GetComponent<RectTransform>();
			// Right-side lines pivot on the bubble's right edge at x = 170; any other value
			// mirrors this to the left edge at x = -170.
			if(dataDialog.sScale == 1)
			{
				rectTransform.pivot = new Vector2(1f, 0.5f);
				_pushOut.localPosition = new Vector3(170f, -260f, 0f);
			}else
			{
				rectTransform.pivot = new Vector2(0, 0.5f);
				_pushOut.localPosition = new Vector3(-170f, -260f, 0f);
			}

			showDialog();
			_isBtnNextCan = false;
		}else
		{
			Close();
		}
	}
	
	public void showDialog()
	{
		// Taps are re-enabled only when the scale-in finishes, and playcb receives the page now on
		// screen.
		_pushOut.DOScale(new Vector3(1f, 1f, 1f), 0.5f).OnComplete(()=>{
			_isBtnNextCan = true;
			if(_playcb != null)
				_playcb(_talkDataIndex);
		});

		m_hideCoroutine = StartCoroutine(delayHideDialog());
		
	}
	
	IEnumerator delayHideDialog()
	{
		yield return new WaitForSeconds(_delayTime);
		hideDialog();
	}
	
	public void hideDialog()
	{
		if(_stopcb != null)
			_stopcb(_talkDataIndex);

		_pushOut.DOScale(new Vector3(0, 0, 1.0f), 0.5f);
		// The hide tween lasts 0.5 s and the next page starts after 0.7 s, which leaves a 0.2 s
		// gap.
		m_againCoroutine = StartCoroutine(againShow());
	}
	IEnumerator againShow()
	{
		yield return new WaitForSeconds(0.7f);
		_talkDataIndex ++;
		setDialogData();
	}

	protected virtual void Close()
	{
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");
		_pushOut.DOScale(new Vector3(0, 0, 1.0f), 0.5f).OnComplete(()=>
		{
			if (_endcb != null)
			{
				_endcb();
			}
			Destroy(this.gameObject);
		});
	}
	
	void loadCsvData(Action endcbl = null)
	{
		TextAsset csv = Resources.Load(_csvPath) as TextAsset;
		List<List<string>> rows = MyDecode(csv.ToString());

		// The first row is the header, and cells are matched to fields by header text; unknown
		// columns and empty cells are skipped, so a row with an empty page cell is stored as page
		// 0.
		List<string> header = rows[0];
		int rowCount = rows.Count; 
		int columnCount = rows[0].Count;
		for (int i = 1; i < rowCount; i ++) 
		{
			List<string> row = rows[i];
			DataDialog dataItem = new DataDialog();
			int page = 0;
			for (int j = 0; j < columnCount;j ++)
			{
				string item = row[j];
				if (string.IsNullOrEmpty (item))
					continue;
				switch (header[j].ToString())
				{
				case "page":
					page = int.Parse (item);
					break;
				
				case "words":
					dataItem.talkWords = item;
					break;
				
				case "voPath":
					dataItem.musicpath = item;
					break;
				
				case "voTime":
					dataItem.time = int.Parse (item);
					break;
				
				case "leftOrRight":
					dataItem.sScale = int.Parse (item);
					break;
				default:
					break;
				}
	
			}
			// A repeated page number makes Dictionary.Add throw.
			_talkData.Add (page, dataItem);
		}

		if(endcbl != null)
			endcbl();
	}
	/// <summary>
	/// A CSV-style parser with '@' as the field separator and rows ended by \r or \r\n. Quoted
	/// fields may contain '@', and "" stands for one quote. A lone \n is kept as field text. For
	/// example, a@"b@c"\r\n gives the single row ["a", "b@c"].
	/// </summary>
	public List<List<string>>MyDecode(string text)
	{
		if (text == null)
			return null;
		
		List<List<string>>table = new List<List<string>>();
		List<string>row = new List<string>();
		string s = string.Empty;
		// openQuote is true only at the start of a field, so a quote opens a quoted field only as
		// its first character; later quotes are kept as text.
		bool inQuotes=false, openQuote=true;
		
		for(int n=0; n<text.Length; n++)
		{
			if (inQuotes)
			{
				if (text[n]=='\"')
				{
					if (n<text.Length-1 && text[n+1]=='\"')
					{
						// double-quote
						s+='\"';
						n++;
					}
					else
						inQuotes=false;
				}
				else
					s+=text[n];
				continue;
			}
			
			switch (text[n])
			{
			case '@':
				row.Add(s);
				s=string.Empty; 
				openQuote=true;
				break;
			case '\"':
				if (openQuote) 
					inQuotes=true;
				else 
					s+=text[n];
				break;
			case '\r':
				// An empty field after a separator is still added, so "a@\r" yields ["a", ""].
				if (s.Length>0 || openQuote)
				{
					row.Add(s);
					s=string.Empty;
				}
				table.Add(row);
				row = new List<string>();
				openQuote=true;
				if (n<text.Length-1 && text[n+1]=='\n') 
					n++;
				break;
			default:
				openQuote=false;
				s+=text[n];
				break;
			}
		}
		
		// && binds tighter than ||, so the last field is kept when it has text, or when it is
		// empty and follows a separator on the same row.
		if (s.Length>0 || openQuote && row.Count>0) 
			row.Add(s);
		if (row.Count>0) 
			table.Add(row);
		return table;
	}
}
