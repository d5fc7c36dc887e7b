using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// The template panel of a module tile: one button per template of the module; a click starts
    /// the module with that template and closes the panel.
    /// </summary>
    public class TemplateLauncher : MonoBehaviour
    {
        public GameObject content;
        public GameObject prefab_template;

        private LaunchModule _launchModule;

        public void Open(LaunchModule launchModule)
        {
            _launchModule = launchModule;
            for (int i = content.transform.childCount - 1; i >= 0; i--)
                Destroy(content.transform.GetChild(i).gameObject);

            List<string> templates = launchModule.GetTemplatesList();
            for (int i = 0; i < templates.Count; i++)
            {
                int index = i;
                GameObject item = Instantiate(prefab_template, content.transform);
                item.SetActive(true);
                // Template files are named "Input;<module>;<count>;<name>;<name>.json".
                string[] parts = Path.GetFileNameWithoutExtension(launchModule.GetTemplatePath(i)).Split(';');
                item.name = parts[parts.Length - 1];
                item.transform.GetChild(0).GetComponent<Text>().text = item.name;
                item.GetComponent<Button>().onClick.AddListener(() => UseTemplate(index));
            }
        }

        public void UseTemplate(int index)
        {
            _launchModule.UseTemplate(index);
            gameObject.SetActive(false);
        }
    }
}
