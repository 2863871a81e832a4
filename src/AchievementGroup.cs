/*
 * Positions the achievement views that have a nonzero level whenever the panel is enabled, or
 * shows the empty label when none do. The number of earned views picks a layout parent, and each
 * earned view takes the position of that parent's child at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementGroup : MonoBehaviour
{
	public Transform[] parents;
	public AchivView[] achievs;
    public GameObject no_achieves_label;

    void OnEnable()
    {
        List<AchivView> _achievs = new List<AchivView>();
        foreach (AchivView achiev in achievs) if (achiev.Level > 0) _achievs.Add(achiev);
        
        if (_achievs.Count == 0)
        {
            no_achieves_label.SetActive(true);
            return;
        }
        
        // parents is indexed by count minus one, so three earned views use parents[2] and its
        // children.
        Transform parent = parents[_achievs.Count - 1];
        Transform[] children = new Transform[_achievs.Count];
        
        for (int i = 0; i < parent.childCount; i ++)
        {
            children[i] = parent.GetChild(i);
        }

        for (int i = 0; i < _achievs.Count; i++)
        {
            _achievs[i].transform.position = children[i].position;
        }
    }
}
