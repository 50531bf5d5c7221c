/*
 * Plays ordered runs of dialogs from static data as coroutines, showing each one through the
 * model's CurrentDialog and waiting on its voice clip, its duration or an external interrupt.
 * _isTransitionDone gates new runs, _break stops a run between dialogs, and _isInterrupted
 * releases a silent dialog that has no duration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using App.Data;

using Unity.Components;
using Unity.Components.Logs;
using Unity.Components.SoundsManager;
using Unity.Components.SoundsManager.Tools;

namespace App.Controllers.Dialogs {
    public class DialogsManager : ActiveComponent {

        /// <summary>
        /// Indexed by Id for string-based starts and for override targets; when Ids repeat, the
        /// first dialog in the list is kept.
        /// </summary>
        private Dictionary<string, Dialog> _dialogsTable = new Dictionary<string, Dialog>();

        private bool _isTransitionDone = true;

        private bool _isInterrupted = false;

        private bool _showDialogs;

        private List<Dialog> _dialogs;

        private IAudioSourceController _clip;

        private bool _break;

        protected override void OnInit() {

            _dialogs = _staticData.Dialogs;
            if (_dialogs != null) {
                foreach (var dialog in _dialogs) {
                    if (!_dialogsTable.ContainsKey(dialog.Id)) {
                        _dialogsTable.Add(dialog.Id, dialog);
                    }
                }
            }

            // The value is read right after subscribing so _showDialogs is correct before any
            // change event arrives.
            _model.DialogsIsOnChanged += OnSettingsChanged;
            OnSettingsChanged();
            Log.Debug("dialogs inited");

        }

        void OnSettingsChanged() {
            _showDialogs = _model.DialogsIsOn;
        }

        /// <summary>
        /// Marks the state done at once, but a running loop only sees _break before its next
        /// dialog; the flag stays set until a loop consumes it or the string overload of
        /// PlayFromToDialogs clears it.
        /// </summary>
        public void BreakCurrentDialogs() {
            if (_clip != null) {
                _clip.FadeOut(SoundConfig.FadeOut);
            }
            _model.CurrentDialog = null;
            _break = true;
            _isTransitionDone = true;
        }

        /// <summary>
        /// Waits two frame ends after raising the flag so that WaitForInterruption, which checks
        /// once per frame, can observe it.
        /// </summary>
        public IEnumerator InterruptOptionalDialogs() {
            _isInterrupted = true;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        public IEnumerator WaitForStateTransition() {
            do {
                yield return null;
            } while (!_isTransitionDone);
        }

        IEnumerator WaitForInterruption() {
            do {
                yield return null;
            } while (!_isInterrupted);
        }

        public IEnumerator PlayDialog(Dialog dialog) {
            return PlayFromToDialogs(dialog, null);
        }

        /// <summary>
        /// Not an iterator, so the reset and lookups run at call time; an unknown start Id ends
        /// with a warning and an unknown end Id plays only the start dialog.
        /// </summary>
        public IEnumerator PlayFromToDialogs(string from, string to) {
            _break = false;
            Dialog fromDialog;
            _dialogsTable.TryGetValue(from, out fromDialog);
            Dialog toDialog;
            _dialogsTable.TryGetValue(to, out toDialog);
            Log.Debug("playing dialogs '{0}' -> '{1}'", from, to);
            return PlayFromToDialogs(fromDialog, toDialog);
        }

        public IEnumerator PlayFromToDialogs(Dialog from, Dialog to) {

            if (!_isTransitionDone) {
                Log.Debug("dialogs: unable to play new dialogs seq, last not ended yet");
                yield break;
            }

            if (!_showDialogs) {
                Log.Debug("skipping dialogs");
                yield break;
            }

            _isTransitionDone = false;
            _isInterrupted = false;

            // Example: a start at index 2 and an end at 5 play 2 to 5; an end at -1 or 1 becomes
            // 2, so only the start plays; Min keeps the end inside the list.
            int fi = _dialogs.IndexOf(from);
            int ti = _dialogs.IndexOf(to);
            ti = Mathf.Max(fi, ti);
            ti = Mathf.Min(ti, _dialogs.Count - 1);
            if (fi < 0) {
                Log.Warning("unable to find start dialog");
                _isTransitionDone = true;
                yield break;
            }
            for (var i = fi; i <= ti; i++) {
                if (_break) {
                    Log.Debug("dialogs sequence break");
                    _break = false;
                    break;
                }
                var currentDialog = _dialogs[i];

                string overridedId;
                // An override swaps in another dialog's content while the loop keeps walking the
                // original list positions.
                if (_staticData.DialogsOverrides.TryGetValue(currentDialog.Id, out overridedId)) {
                    currentDialog = _dialogsTable[overridedId];
                }

                _model.CurrentDialog = currentDialog;
                Log.Debug("playing dialog '{0}'", currentDialog.Id);

                _clip = null;
                if (!currentDialog.NoSound) {
                    _clip = Sound.PlayVoice(DialogVoicePath(currentDialog));
                }
                if (_clip == null) {
                    // With no clip and zero duration the state is marked done early and the run
                    // holds until InterruptOptionalDialogs raises the flag.
                    if (currentDialog.Duration == 0) {
                        _isTransitionDone = true;
                        yield return StartCoroutine(WaitForInterruption());
                    } else {
                        yield return new WaitForSeconds(currentDialog.Duration);
                    }
                } else {
                    // A voiced dialog waits for its clip to end, then for the configured pause
                    // before the next one.
                    yield return StartCoroutine(_clip.Player.WhilePlaying());
                    yield return new WaitForSeconds(_staticData.Settings.DialogSoundsBreakLength);
                }
            }
            Log.Debug("dialogs sequence ended");
            _model.CurrentDialog = null;
            _isTransitionDone = true;
        }

        private string DialogVoicePath(Dialog dialog) {
            if (dialog == null) {
                return string.Empty;
            }
            return "Dialogs/" + dialog.Id;
        }
    }
}
