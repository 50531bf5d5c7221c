/*
 * Types two texts out one character every CharLength seconds, then counts two numbers up to their
 * targets over about CountersFillingTime seconds. While counting, an animator plays "search", and
 * it switches to "idle" once both numbers reach their targets. FormattedText's initial text is
 * kept as the format pattern, with the rounded first value as argument 0 and the second value as
 * argument 1.
 */
using System;
using System.Collections;
using UnityEngine;
using Unity.Components.SoundsManager;
using UnityEngine.UI;

public class InfoWidgetView : MonoBehaviour
{
	public int FirstValue 	= 50;
	public ulong SecondValue = 86000000000;
	public float CharLength  = 0.1f;
	public float CountersFillingTime = 3f;

	public Text 	Text;
	public Text		FormattedText;
	public Image	Image;

	string	_pattern;
	ulong	_sv;
	float	_fv;
	bool	_active = false;

	IEnumerator Start ()
	{
		// Raises the target by up to one percent; starting from 86000000000, it ends between
		// 86000000000 and 86860000000.
		SecondValue += ((ulong)(UnityEngine.Random.value * (SecondValue / 100ul)));

		Image.enabled = false;

		var t = Text.text;
		_pattern = FormattedText.text;
		// The typed-out line is formatted while both counters are still zero.
		var ft = string.Format(_pattern, _fv, _sv);
		FormattedText.text = string.Empty;
		Text.text = string.Empty;

		foreach (var c in t) {
			Text.text += c;
			yield return new WaitForSeconds(CharLength);
		}

		foreach (var c in ft) {
			FormattedText.text += c;
			yield return new WaitForSeconds(CharLength);
		}

		Text.text = string.Empty;
		Image.enabled = true;
		Image.GetComponent<Animator>().Play("search");
		_active = true;
	}

	void Update ()
	{
		if (_active) {
			_sv = UnityUtils.MoveTowards(_sv, SecondValue, (ulong)Math.Round(Time.deltaTime * SecondValue / CountersFillingTime));
			_fv = Mathf.MoveTowards(_fv, FirstValue, Time.deltaTime * FirstValue / CountersFillingTime);
			FormattedText.text = string.Format(_pattern, Mathf.RoundToInt(_fv), _sv);

			if (_sv == SecondValue && Mathf.RoundToInt(_fv) == FirstValue) {
				_active = false;
				Image.GetComponent<Animator>().Play("idle");
			}
		}
	}
}
