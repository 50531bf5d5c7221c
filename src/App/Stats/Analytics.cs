/*
 * Sends named custom events to Unity Analytics through static helpers, each event carrying either
 * no parameters or a single "value" entry. On init the component reports App:Start with the
 * model's launch index, and the Register helpers only build prefixed event names and forward them
 * to NewEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using App.Views;
using App.Models;
using App.Data;

namespace App.Stats {
    public class Analytics : ActiveComponent {

        private bool _subscribed = false;

        public void Start() {
        }

        /// <summary>
        /// Because ActiveComponent runs OnInit only on the first Init, App:Start is sent once per
        /// component instance.
        /// </summary>
        protected override void OnInit() {

            if (!_subscribed) {
                NewEvent("App:Start", _model.LaunchIndex);
            }
        }

        private void TryToUnsubscribe() {
            if (_subscribed) {
                _subscribed = false;
            }
        }

        void OnDisable() {
            TryToUnsubscribe();
        }

        public static void NewEvent(string name) {
            var parameters = new Dictionary<string, object>();
            UnityEngine.Analytics.Analytics.CustomEvent(name, parameters);
        }

        /// <summary>
        /// The int and float overloads both put the number under the key "value"; the name-only
        /// overload sends an empty dictionary.
        /// </summary>
        public static void NewEvent(string name, int value) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("value", value);
			UnityEngine.Analytics.Analytics.CustomEvent(name, parameters);
        }

        public static void NewEvent(string name, float value) {
            var parameters = new Dictionary<string, object>();
            parameters.Add("value", value);
            UnityEngine.Analytics.Analytics.CustomEvent(name, parameters);
        }

        /// <summary>
        /// Example: name "Level1" with score 12.5 sends the event "Score:Level1" with value 12.5.
        /// </summary>
        public static void RegisterScore(string name, float score) {
            NewEvent(string.Format("Score:{0}", name), score);
        }

		public static void RegisterTarget(string name, float score) {
            NewEvent(string.Format("Target:{0}", name), score);
		}

        public static void RegisterNewProjectBannerOpened() {
            NewEvent("Banner:NewProjectOpened");
        }

        public static void RegisterPaymentStart(int tier) {
            NewEvent("Payment:Start", tier);
        }

        public static void RegisterPaymentDone(int tier) {
            NewEvent("Payment:Done", tier);
        }

        public static void RegisterPaymentFail(int tier) {
            NewEvent("Payment:Fail", tier);
        }

        public static void RegisterSurvey() {
            NewEvent("Survey:Opened");
        }

        void OnApplicationQuit() {
            
        }
    }
}
