/*
 * Schedules timed actions on scene objects as soon as the component wakes; each entry pairs a
 * target with an action and a delay in seconds.
 */
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility {
    public class TimedObjectActivator : MonoBehaviour {
        public enum Action {
            Activate,
            Deactivate,
            Destroy,
            ReloadLevel,
            Call,
        }

        [System.Serializable]
        public class Entry {
            public GameObject target;
            public Action action;
            public float delay;
        }

        [System.Serializable]
        public class Entries {
            public Entry[] entries;
        }

        public Entries entries = new Entries();

        private void Awake() {
            foreach (var entry in entries.entries) {
                // Activate, Deactivate and ReloadLevel wait in coroutines, so deactivating or
                // destroying this GameObject before the delay stops them; Destroy is handed to
                // Unity's delayed Destroy instead.
                switch (entry.action) {
                    case Action.Activate:
                        StartCoroutine(Activate(entry));
                        break;
                    case Action.Deactivate:
                        StartCoroutine(Deactivate(entry));
                        break;
                    case Action.Destroy:
                        Destroy(entry.target, entry.delay);
                        break;
                    case Action.ReloadLevel:
                        StartCoroutine(ReloadLevel(entry));
                        break;
                }
            }
        }

        private IEnumerator Activate(Entry entry) {
            // The delay is counted in scaled time, so it stretches when Time.timeScale is lowered.
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(true);
        }

        private IEnumerator Deactivate(Entry entry) {
            yield return new WaitForSeconds(entry.delay);
            entry.target.SetActive(false);
        }

        private IEnumerator ReloadLevel(Entry entry) {
            yield return new WaitForSeconds(entry.delay);
            // Reloads the scene by its build index, which restarts the current level.
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
