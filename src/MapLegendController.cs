using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates map marks by type and keeps them over their targets.
/// </summary>
public class MapLegendController : MonoBehaviour
{
    public static MapLegendController Instance { get; private set; }

    [System.Serializable]
    public class LegendPoint
    {
        public LegendPointType type;
        public GameObject mark;
    }

    public List<LegendPoint> points;

    class MapMark
    {
        public GameObject mark;
        public Transform target;
        public Quaternion rotation;
    }

    List<MapMark> marks = new List<MapMark>();

    void Awake()
    {
        Instance = this;
    }

    public bool HasType(LegendPointType type)
    {
        return points.Exists(p => p.type == type && p.mark != null);
    }

    /// <summary>
    /// A mark at the map camera's height, or 30 when there is no MapController.
    /// </summary>
    public void CreateMapMark(LegendPointType type, Transform target)
    {
        CreateMapMark(type, target, MapController.Instance != null ? MapController.Instance.cameraHeight : 30f);
    }

    public void CreateMapMark(LegendPointType type, Transform target, float height)
    {
        LegendPoint point = points.Find(p => p.type == type && p.mark != null);
        if (point == null || target == null) return;
        Transform container = GameManager.Instance != null ? GameManager.Instance.mapMarksContainer : null;
        GameObject mark = Instantiate(point.mark, target.position.XZ(height), point.mark.transform.rotation, container);
        marks.Add(new MapMark { mark = mark, target = target, rotation = point.mark.transform.rotation });
        UpdateMark(marks[marks.Count - 1]);
    }

    void LateUpdate()
    {
        for (int i = marks.Count - 1; i >= 0; i--)
        {
            if (marks[i].target == null)
            {
                // The target is gone, so its mark goes too.
                if (marks[i].mark != null) Destroy(marks[i].mark);
                marks.RemoveAt(i);
            }
            else if (marks[i].mark == null)
            {
                marks.RemoveAt(i);
            }
            else
            {
                UpdateMark(marks[i]);
            }
        }
    }

    void UpdateMark(MapMark m)
    {
        Transform mark = m.mark.transform;
        mark.position = m.target.position.XZ(mark.position.y);
        // The prefab's own tilt is kept and turned by the target's yaw.
        mark.rotation = Quaternion.Euler(0f, m.target.eulerAngles.y, 0f) * m.rotation;
    }
}
