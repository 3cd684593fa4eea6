// Replacement for the path animation plug-in: a played path advances currentPos from 0 to 1 at
// velocityBias of the path per second (scaled time) and stops at the end.
using UnityEngine;

namespace Jacovone
{
	public class PathMagic : MonoBehaviour
	{
		float bias = 1f;
		bool playing;

		public float velocityBias { get => bias; set => bias = value; }
		public float currentPos { get; private set; }

		public void Play() => playing = true;
		public void Rewind() => currentPos = 0f;

		void Update()
		{
			if (!playing) return;
			currentPos = Mathf.Min(1f, currentPos + bias * Time.deltaTime);
			if (currentPos >= 1f) playing = false;
		}
	}
}
