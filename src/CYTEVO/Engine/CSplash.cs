/*
 * Swaps the scene's visible objects once at Start, turning one list off and another on, with a
 * flag that blocks any repeat.
 */
using UnityEngine;

namespace CYTEVO.Engine
{
    public class CSplash : MonoBehaviour
    {
        public static string WWW_PREFIX = string.Empty;

        public GameObject[] activeWhenDone;
        public GameObject[] deactiveWhenDone;
        public string movieTexutreName;
        public Camera cam;
        bool gameLaunched;
        public float maxTime = 5.0f;

        void Start()
        {
            LaunchGame();
        }

        private void LaunchGame()
        {
            if (!gameLaunched)
            {
                gameLaunched = true;

                // Deactivation runs before activation, so an object listed in both arrays ends up
                // active.
                foreach (var go in deactiveWhenDone)
                {
                    go.SetActive(false);
                }

                foreach (var go in activeWhenDone)
                {
                    go.SetActive(true);
                }
            }
        }
    }
}
