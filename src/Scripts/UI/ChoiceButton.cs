using System;
using Ink.Runtime;
using TMPro;
using UnityEngine;

namespace PELTAVAN {
	/// <summary>
	/// The shown code has no null checks: _ChoiceText must be set in the inspector before
	/// InititalizeChoice runs.
	/// </summary>
	public class ChoiceButton : MonoBehaviour {
		[SerializeField] private TextMeshProUGUI _ChoiceText = null;

		private Choice _Choice = null;

		public Action<Choice> ChoiceSelectedCallback = null;

		public void InititalizeChoice(Choice choice) {
			_Choice = choice;
			_ChoiceText.text = choice.text;
		}

		// Called by the choice's Button.
		public void ChoicePressed() {
			// With no callback set a press does nothing; before InititalizeChoice it passes null.
			ChoiceSelectedCallback?.Invoke(_Choice);
		}
	}
}
