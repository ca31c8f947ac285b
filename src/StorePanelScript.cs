/*
 * Follows this object's enabled state: enabling shows the panel and text and moves the info panel
 * to x 277, while disabling hides them and moves it back to x -395, keeping y and z.
 */
using UnityEngine;
using UnityEngine.UI;
public class StorePanelScript : MonoBehaviour
{
    public GameObject panel;
    public GameObject text;
    public Image info_panel;
    private void Update()
    {
    }
    // Information
    private void OnDisable()
    {
        panel.SetActive(false);
        text.SetActive(false);
        info_panel.rectTransform.localPosition = new Vector3(-395, info_panel.rectTransform.localPosition.y, info_panel.rectTransform.localPosition.z); // Inventory easier to distinguish(probably)
    }
    private void OnEnable()
    {
        panel.SetActive(true);
        text.SetActive(true);
        info_panel.rectTransform.localPosition = new Vector3(277, info_panel.rectTransform.localPosition.y, info_panel.rectTransform.localPosition.z);
    }
}
