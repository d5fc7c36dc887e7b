// The user's typed actions, one a line: set, call, show, frames, wait, quit (see the README).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Interface;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static class Commands
    {
        /// <summary>Runs one typed action; false once the user asked to quit.</summary>
        public static bool Execute(string line)
        {
            line = line.Trim();
            if (line == string.Empty || line.StartsWith("#"))
                return true;
            Console.WriteLine("> " + line);
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string argument = line.Substring(line.IndexOf(parts[0]) + parts[0].Length).Trim();
            try
            {
                switch (parts[0])
                {
                    case "set":
                        Set(Resolve(parts[1]), parts.Length > 2 ? parts[2] : string.Empty);
                        break;
                    case "call":
                        Call(parts[1], parts.Length > 2 ? parts[2] : null);
                        break;
                    case "show":
                        Console.Write(Show(Resolve(argument), string.Empty));
                        break;
                    case "frames":
                        RunFrames(int.Parse(argument));
                        break;
                    case "wait":
                        Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "quit":
                        Application.Quit();
                        Engine.Frame();
                        return false;
                    default:
                        Console.WriteLine("Unknown action: " + parts[0] + " (set, call, show, frames, wait, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException : e));
            }
            return !Application.isQuitting;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !Application.isQuitting; i++)
                Engine.Frame();
        }

        public static void Wait(float seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end && !Application.isQuitting)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(15);
            }
        }

        /// <summary>
        /// A target is Component.field[/child/path] (the field of the scene's component) or a
        /// path from a root object. A path step is a child's name, or #index for the index-th child.
        /// </summary>
        public static GameObject Resolve(string target)
        {
            string[] steps = target.Split('/');
            Transform current;
            int dot = steps[0].IndexOf('.');
            if (dot > 0)
            {
                Component component = FindComponent(steps[0].Substring(0, dot));
                object value = component.GetType().GetField(steps[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
                if (value is Array)
                {
                    // An array field's element is chosen with #index.
                    value = ((Array)value).GetValue(int.Parse(steps[1].Substring(1)));
                    steps = steps.Where((step, i) => i != 1).ToArray();
                }
                current = value is GameObject ? ((GameObject)value).transform : ((Component)value).transform;
            }
            else
                current = AllObjects().First(go => go.transform.parent == null && go.name == steps[0]).transform;
            foreach (string step in steps.Skip(1))
                current = step.StartsWith("#") ? current.GetChild(int.Parse(step.Substring(1))) : current.Find(step);
            return current.gameObject;
        }

        private static GameObject[] AllObjects()
        {
            return Resources.FindObjectsOfTypeAll<GameObject>();
        }

        /// <summary>The scene's live component of that type name, an active one first.</summary>
        private static Component FindComponent(string typeName)
        {
            Component[] candidates = AllObjects().SelectMany(go => go.GetComponents<Component>()).Where(c => c.GetType().Name == typeName).ToArray();
            Component found = candidates.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? candidates.FirstOrDefault();
            if (found == null)
                throw new ArgumentException("No " + typeName + " in the scene");
            return found;
        }

        /// <summary>
        /// Types into a field, picks a dropdown entry by index, ticks a toggle, or opens or closes
        /// a panel. Text typed on a blank object goes into an InputField, the scene's usual field.
        /// </summary>
        public static void Set(GameObject target, string value)
        {
            DateInputField date = target.GetComponents<DateInputField>().FirstOrDefault();
            InputFieldDropdown fieldDropdown = target.GetComponents<InputFieldDropdown>().FirstOrDefault();
            inputDropDown search = target.GetComponents<inputDropDown>().FirstOrDefault();
            MultipleChoiceDropdown multipleChoice = target.GetComponents<MultipleChoiceDropdown>().FirstOrDefault();
            MultipleDropdown multiple = target.GetComponents<MultipleDropdown>().FirstOrDefault();
            if (date != null)
                date.SetText(value);
            else if (fieldDropdown != null || search != null)
                Set((fieldDropdown != null ? fieldDropdown.inputField : search.inputField).gameObject, value);
            else if (multipleChoice != null)
                multipleChoice.Options[int.Parse(value)].Selected = !multipleChoice.Options[int.Parse(value)].Selected;
            else if (multiple != null)
                multiple.ToggleOption(int.Parse(value));
            else if (target.GetComponents<TextFieldBase>().Any())
            {
                target.GetComponents<TextFieldBase>()[0].text = value;
                target.GetComponents<TextFieldBase>()[0].onEndEdit.Invoke(value);
            }
            else if (target.GetComponents<Dropdown>().Any())
                target.GetComponents<Dropdown>()[0].value = int.Parse(value);
            else if (target.GetComponents<TMP_Dropdown>().Any())
                target.GetComponents<TMP_Dropdown>()[0].value = int.Parse(value);
            else if (target.GetComponents<Toggle>().Any())
            {
                // A click on a toggle flips it and reaches the object's click handlers.
                target.GetComponents<Toggle>()[0].isOn = bool.Parse(value);
                foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
                    handler.OnPointerClick(new PointerEventData());
            }
            else if (value == "true" || value == "false")
                target.SetActive(bool.Parse(value));
            else
                Set(target.AddComponent<InputField>().gameObject, value);
        }

        /// <summary>
        /// Fires a handler as the scene's button would: "[target:]Component.Method [argument]". The
        /// argument is a target when the handler takes an object, otherwise a text or number.
        /// </summary>
        public static object Call(string handler, string argument)
        {
            int colon = handler.LastIndexOf(':');
            string typeAndMethod = handler.Substring(colon + 1);
            int dot = typeAndMethod.LastIndexOf('.');
            string typeName = typeAndMethod.Substring(0, dot), methodName = typeAndMethod.Substring(dot + 1);
            Component component = colon < 0 ? FindComponent(typeName)
                : Resolve(handler.Substring(0, colon)).GetComponents<Component>().First(c => c.GetType().Name == typeName);
            foreach (MethodInfo method in component.GetType().GetMethods().Where(m => m.Name == methodName).OrderBy(m => m.GetParameters().Length).ThenBy(m => Rank(m, argument)))
            {
                ParameterInfo[] parameters = method.GetParameters();
                // A pointer handler is called as the pointer would call it.
                object[] values = parameters.Select(p => p.HasDefaultValue ? p.DefaultValue : p.ParameterType == typeof(PointerEventData) ? new PointerEventData() : null).ToArray();
                if (argument == null ? parameters.Any(p => !p.HasDefaultValue && p.ParameterType != typeof(PointerEventData)) : parameters.Length == 0)
                    continue;
                if (argument != null && !TryConvert(argument, parameters[0].ParameterType, out values[0]))
                    continue;
                object result = method.Invoke(component, values);
                if (result is IEnumerator && component is MonoBehaviour)
                    ((MonoBehaviour)component).StartCoroutine((IEnumerator)result);
                return result;
            }
            throw new ArgumentException("No " + methodName + " on " + typeName + " for this argument");
        }

        /// <summary>An overload taking a component the target holds comes first, then one taking the object.</summary>
        private static int Rank(MethodInfo method, string argument)
        {
            Type type = method.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
            if (argument == null || type == null || !(typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)))
                return 2;
            try
            {
                return type == typeof(GameObject) ? 1 : Resolve(argument).GetComponents<Component>().Any(type.IsInstanceOfType) ? 0 : 2;
            }
            catch (Exception)
            {
                return 2;
            }
        }

        private static bool TryConvert(string argument, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(GameObject))
                    value = Resolve(argument);
                else if (typeof(Component).IsAssignableFrom(type))
                    value = Resolve(argument).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) ?? Resolve(argument).GetComponent(type);
                else
                    value = Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
                return value != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The texts and states of an object and its children, one object a line.</summary>
        public static string Show(GameObject target, string indent)
        {
            StringBuilder text = new StringBuilder(indent + target.name + (target.activeSelf ? string.Empty : " (inactive)"));
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is Text) text.Append(" text=\"" + ((Text)c).text + "\"");
                if (c is TMP_Text) text.Append(" text=\"" + ((TMP_Text)c).text + "\"");
                if (c is TextFieldBase) text.Append(" input=\"" + ((TextFieldBase)c).text + "\"");
                if (c is Toggle) text.Append(" isOn=" + ((Toggle)c).isOn);
                if (c is Slider) text.Append(" value=" + ((Slider)c).value);
                if (c is Dropdown) text.Append(" value=" + ((Dropdown)c).value + " options=[" + string.Join("|", ((Dropdown)c).options.Select(o => o.text)) + "]");
                if (c is TMP_Dropdown) text.Append(" value=" + ((TMP_Dropdown)c).value + " options=[" + string.Join("|", ((TMP_Dropdown)c).options.Select(o => o.text)) + "]");
                if (c is InputFieldDropdown) text.Append(" options=[" + string.Join("|", ((InputFieldDropdown)c).options) + "]");
                if (c is MultipleChoiceDropdown) text.Append(" options=[" + string.Join("|", ((MultipleChoiceDropdown)c).Options.Select(o => (o.Selected ? "*" : string.Empty) + o.Data.text)) + "]");
                if (c is MultipleDropdown) text.Append(" options=[" + string.Join("|", ((MultipleDropdown)c).options) + "] ticked=[" + string.Join(",", ((MultipleDropdown)c).GetValues()) + "]");
                if (c is MonoBehaviour && !(c is Graphic)) text.Append(" <" + c.GetType().Name + ">");
            }
            text.AppendLine();
            foreach (Transform child in target.transform)
                text.Append(Show(child.gameObject, indent + "  "));
            return text.ToString();
        }
    }
}
