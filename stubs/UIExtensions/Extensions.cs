// Replacement for the UI extensions the game uses: a horizontal page snap, a data-driven scroll view and
// its position controller, a cooldown button and a soft mask. Each holds the state the game reads, plus
// the one way a user moves it (GoToScreen, ScrollTo, Press).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public GameObject[] ChildObjects = new GameObject[0];
		public Transform content;
		public int StartingScreen;
		public int CurrentPage { get; private set; }
		public UnityEvent OnSelectionChangeStartEvent = new UnityEvent();
		public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();
		public UnityEvent<int> OnSelectionChangeEndEvent = new UnityEvent<int>();

		void Start() => CurrentPage = StartingScreen;

		public void AddChild(GameObject go)
		{
			go.transform.SetParent(content != null ? content : transform);
			var list = new List<GameObject>(ChildObjects) { go };
			ChildObjects = list.ToArray();
		}

		/// <summary>The user drags to a page: the change starts, the page changes at each page passed (or once
		/// when it stays), the snap settles there.</summary>
		public void GoToScreen(int screenIndex)
		{
			if (screenIndex < 0 || screenIndex >= ChildObjects.Length) return;
			OnSelectionChangeStartEvent.Invoke();
			int step = screenIndex > CurrentPage ? 1 : -1;
			do
			{
				if (CurrentPage != screenIndex) CurrentPage += step;
				OnSelectionPageChangedEvent.Invoke(CurrentPage);
			} while (CurrentPage != screenIndex);
			OnSelectionChangeEndEvent.Invoke(screenIndex);
		}
	}

	public class FancyScrollView<TData> : MonoBehaviour
	{
		protected List<TData> cellData = new List<TData>();
		/// <summary>The cells shown, as of the last UpdateContents.</summary>
		public List<TData> Contents { get; private set; } = new List<TData>();
		public float CurrentPosition { get; private set; }

		protected void Awake() { }
		protected void UpdateContents() => Contents = new List<TData>(cellData);
		protected void UpdatePosition(float position) => CurrentPosition = position;
	}

	public class ScrollPositionController : MonoBehaviour
	{
		int dataCount;
		public UnityEvent<float> OnUpdatePosition = new UnityEvent<float>();
		public void SetDataCount(int count) => dataCount = count;

		/// <summary>The user drags the list to a position, clamped to the data.</summary>
		public void ScrollTo(float position) =>
			OnUpdatePosition.Invoke(Mathf.Max(0f, Mathf.Min(position, dataCount - 1)));
	}

	public class CooldownButton : MonoBehaviour
	{
		public float CooldownTimeout = 1f;
		public float CooldownTimeElapsed;
		bool coolingDown;

		/// <summary>The user presses the button: the cooldown starts over.</summary>
		public void Press() { CooldownTimeElapsed = 0f; coolingDown = true; }

		void Update()
		{
			if (!coolingDown) return;
			CooldownTimeElapsed = Mathf.Min(CooldownTimeout, CooldownTimeElapsed + Time.deltaTime);
			if (CooldownTimeElapsed >= CooldownTimeout) coolingDown = false;
		}
	}

	public class SoftMaskScript : MonoBehaviour { public float CutOff; }
}
