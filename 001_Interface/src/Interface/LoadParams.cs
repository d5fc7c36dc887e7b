using System;
using System.Collections.Generic;
using System.Globalization;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// The chart panel's parameter list: one toggle per numeric parameter of the ticked sessions.
    /// The ticked parameters are plotted: GraphManager gets them as categories, the sessions as
    /// groups and the values as [session, parameter].
    /// </summary>
    public class LoadParams : MonoBehaviour
    {
        public GameObject content;
        public GameObject prefab_parameter;
        public GraphManager graphManager;

        private readonly List<GameObject> _items = new List<GameObject>();
        private readonly List<string> _activeIds = new List<string>();
        private string _tickedSessions = string.Empty;

        private void Update()
        {
            // The list follows the sessions ticked in the chart panel.
            string ticked = string.Join(";", TickedSessions().ConvertAll(s => s.Id).ToArray());
            if (ticked != _tickedSessions)
            {
                _tickedSessions = ticked;
                ResetScrollView();
                LoadScrollView(false);
            }
        }

        public void ResetScrollView()
        {
            foreach (GameObject item in _items)
                Destroy(item);
            _items.Clear();
        }

        /// <summary>
        /// Lists the parameters; with active set every one starts ticked, otherwise those ticked
        /// before stay ticked.
        /// </summary>
        public void LoadScrollView(bool active)
        {
            List<Session> sessions = TickedSessions();
            List<string> ids = new List<string>();
            foreach (Session session in sessions)
                foreach (KeyValuePair<string, AParameter> pair in session.OutputValues.SessionParametersManager.ParameterManager.Parameters)
                    if (!ids.Contains(pair.Key) && !float.IsNaN(Value(pair.Value)))
                        ids.Add(pair.Key);
            _activeIds.RemoveAll(id => !ids.Contains(id));

            foreach (string id in ids)
            {
                string parameterId = id;
                GameObject item = Instantiate(prefab_parameter, content.transform);
                item.SetActive(true);
                item.name = id;
                item.transform.GetChild(0).GetComponent<Text>().text = Label(Parameter(sessions, id));
                Toggle toggle = item.GetComponent<Toggle>();
                if (active && !_activeIds.Contains(id))
                    _activeIds.Add(id);
                toggle.isOn = _activeIds.Contains(id);
                toggle.onValueChanged.AddListener(on =>
                {
                    _activeIds.Remove(parameterId);
                    if (on)
                        _activeIds.Add(parameterId);
                    Plot();
                });
                _items.Add(item);
            }
            Plot();
        }

        public List<string> getActiveParametersName()
        {
            List<Session> sessions = TickedSessions();
            return ActiveIds().ConvertAll(id => Label(Parameter(sessions, id)));
        }

        public float[,] GetValues()
        {
            List<Session> sessions = TickedSessions();
            List<string> ids = ActiveIds();
            float[,] values = new float[sessions.Count, ids.Count];
            for (int i = 0; i < sessions.Count; i++)
                for (int j = 0; j < ids.Count; j++)
                {
                    AParameter parameter;
                    sessions[i].OutputValues.SessionParametersManager.ParameterManager.Parameters.TryGetValue(ids[j], out parameter);
                    float value = parameter != null ? Value(parameter) : 0f;
                    values[i, j] = float.IsNaN(value) ? 0f : value;
                }
            return values;
        }

        private void Plot()
        {
            List<Session> sessions = TickedSessions();
            List<string> ids = ActiveIds();
            string[] suffixes = ids.ConvertAll(id => Parameter(sessions, id).Suffix ?? string.Empty).ToArray();
            string[] groups = sessions.ConvertAll(s => s.BeginDate.HasValue ? InterfaceManager.DateToString(s.BeginDate.Value) : s.Id).ToArray();
            graphManager.CreateGraph(getActiveParametersName().ToArray(), groups, GetValues(), suffixes);
        }

        /// <summary>
        /// The ticked parameters, in the list's order.
        /// </summary>
        private List<string> ActiveIds()
        {
            List<string> ids = new List<string>();
            foreach (GameObject item in _items)
                if (item != null && _activeIds.Contains(item.name))
                    ids.Add(item.name);
            return ids;
        }

        /// <summary>
        /// The sessions ticked in the chart panel's session list, in its order.
        /// </summary>
        private static List<Session> TickedSessions()
        {
            List<Session> sessions = new List<Session>();
            foreach (Transform item in InterfaceManager.singleton.graph_sessionContent.transform)
            {
                Session session = InterfaceManager.singleton.sceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == item.name);
                if (session != null && !sessions.Contains(session) && item.GetComponent<Toggle>().isOn)
                    sessions.Add(session);
            }
            return sessions;
        }

        private static AParameter Parameter(List<Session> sessions, string id)
        {
            foreach (Session session in sessions)
                if (session.OutputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(id))
                    return session.OutputValues.SessionParametersManager.ParameterManager.Parameters[id];
            return new AParameter();
        }

        private static string Label(AParameter parameter)
        {
            string label;
            return parameter.Name.TryGetValue(LocalizationManager.CurrentLanguage, out label) ? label : parameter.Id;
        }

        /// <summary>
        /// A number, or "Time:" followed by seconds; NaN for any other content.
        /// </summary>
        private static float Value(AParameter parameter)
        {
            string text = parameter.Content == null ? string.Empty : Convert.ToString(parameter.Content, CultureInfo.InvariantCulture);
            if (text.StartsWith("Time:"))
                text = text.Substring("Time:".Length);
            float value;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : float.NaN;
        }
    }
}
