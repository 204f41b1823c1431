/*
 * Section title row whose HeaderText reads and writes its label's text.
 */
using UnityEngine;
using UnityEngine.UI;


/**
 * Label for the level selection cell.
 */
public class LevelSelectionHeader : MonoBehaviour
{
    [SerializeField]
    private Text headerLabel;

    public string HeaderText
    {
        get
        {
            return headerLabel.text;
        }

        set
        {
            headerLabel.text = value;
        }
    }

    void Start()
    {
        
    }
}
