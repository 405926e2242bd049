// Stand-in for the Unity-wiki ComboBox (an IMGUI drop-down) that the test scenes (CharacterTest,
// EnemyPetTest, MonsterTest) draw in OnGUI: a button that opens a list of buttons below it; clicking
// one selects it and closes the list.
using UnityEngine;

public class ComboBox
{
    private bool m_Open;
    private int m_Selected;

    public int List(Rect rect, string buttonText, GUIContent[] listContent, GUIStyle listStyle)
    {
        if (GUI.Button(rect, buttonText)) m_Open = !m_Open;
        if (m_Open && listContent != null)
        {
            for (int i = 0; i < listContent.Length; i++)
            {
                var row = new Rect(rect.x, rect.y + rect.height * (i + 1), rect.width, rect.height);
                if (GUI.Button(row, listContent[i].text))
                {
                    m_Selected = i;
                    m_Open = false;
                }
            }
        }
        return m_Selected;
    }

    public int GetSelectedItemIndex() { return m_Selected; }
}
