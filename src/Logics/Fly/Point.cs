/*
 * Describes a closed loop of waypoints and returns smooth positions and headings at any travelled
 * distance along it. The constructor caches each point with the cumulative distance to reach it,
 * appending the first point again so the loop closes. GetRoutePosition finds the segment for a
 * distance and blends four neighbouring points with a Catmull-Rom curve. GetRoutePoint samples
 * that position twice to derive a direction.
 */
using UnityEngine;

namespace Logics.Fly
{
    public struct Position
    {
        public float X;
        public float Y;
        public float Z;
        public Vector3 ToVector3() { return new Vector3(X, Y, Z); }
    }
    public class WaypointCircuit
    {
        #region 成员域
        
        readonly int       _numPoints;
        /// <summary>
        /// Cumulative distance from the first point to each cached point; the extra last entry
        /// holds the full loop length.
        /// </summary>
        readonly float[]   _distances;
        readonly Vector3[] _points;
        public float Length {get; private set;}
        
        #endregion
        
        #region 构造函数
        
        public WaypointCircuit(Vector3[] points)
        {
            _numPoints = points.Length;
            // With zero or one point nothing is cached and Length stays 0.
            if (points.Length <= 1) return;
            int total  = _numPoints + 1;
            _points = new Vector3[total];
            _distances = new float[total];
            CachePositionsAndDistances(points, total);
        }
        
        #endregion
        
        #region 主体
        
        // 获取已缓存的节点和距离
        void CachePositionsAndDistances(Vector3[] points, int total)
        {
            float accumulateDistance = 0;
            for (int i = 0; i < total; ++i)
            {
                Vector3 p1 = points[i % _numPoints];
                Vector3 p2 = points[(i + 1)% _numPoints];
                Vector3 d = p1 - p2;
                _points[i] = p1;
                _distances[i] = accumulateDistance;
                accumulateDistance += d.magnitude;
            }
            // Example: points (0,0,0), (3,0,0), (3,4,0) give distances 0, 3, 7 and a closing entry
            // of 12. That is the loop length including the 5-unit return leg.
            Length = _distances[_numPoints];
        }
        
        // 获取路点的位置和朝向 
        public RoutePoint GetRoutePoint(float dist)
        {
            Vector3 point = GetRoutePosition(dist);
            // The direction points toward a spot 0.1 further along; Mathf.Repeat wraps that spot
            // past the loop end.
            Vector3 tan = (GetRoutePosition(dist + 0.1f) - point).normalized;
            return new RoutePoint{Position = point, Direction = tan};
        }
        
        // 根据行进距离获取视线位置，使用Catmull-Rom樣条插值
        Vector3 GetRoutePosition(float dist)
        {
            float realDist         = Mathf.Repeat(dist, Length);
            int   i                  = 0;
            while (_distances[i] < realDist) i++;
            int p0 = (i - 1 + _numPoints) % _numPoints;
            int p1 = i;
            // With the 12-unit loop above, dist 14 wraps to 2, so i stops at 1 and lerp is
            // InverseLerp(0, 3, 2) = 0.67 of the way from point 0 to point 1.
            var lerp = Mathf.InverseLerp(_distances[p0], _distances[p1], realDist);
            int p_1                  = (i - 2 + _numPoints) % _numPoints;//使用两点前的点计算曲线路线
            int p2                   = (i + 1) % _numPoints;                    //使用下一个点计算
            // Wraps index _numPoints back to 0 so the curve ends on the real first point.
            int p3                   = p1 % _numPoints;

            // The segment runs between _points[p0] and _points[p3], with the points before and
            // after shaping its curve.
            return CatmullRom(_points[p_1], _points[p0], _points[p3], _points[p2], lerp);
        }
        
        // 三维空间路线
        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float i)
        {
            return 0.5f * ((2 * p1) + (-p0 + p2) * i + (2 * p0 - 5 * p1 + 4 * p2 - p3) * i * i + (-p0 + 3 * p1 - 3 * p2 + p3) * i * i * i);
        }
        #endregion
    }
}
