using UnityEngine;

public class RootFind : MonoBehaviour
{
		public UIRoot root;
		public static RootFind Instance;
		/// <summary>
		/// Last instance to wake becomes the shared one.
		/// </summary>
		private void Awake() {
				Instance = this;
		}
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
}
