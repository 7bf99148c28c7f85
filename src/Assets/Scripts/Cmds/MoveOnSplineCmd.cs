/*
 * Moves the context object along a spline built from timed points and finishes when the end is
 * reached. OnEnterState builds sampled spline points from points, tau and the two end support
 * positions, wraps them in a SplineIterator and places the object at its start. OnUpdate then
 * moves an easing value from 0 to 1 over the last point's time and moves the iterator to that
 * fraction of the path length. SetContext must run before OnEnterState, and points needs at least
 * one entry at that point. Serialize and Deserialize must keep the same order within each value
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aldetor.util;

namespace aldetor
{
    public class MoveOnSplineCmd : ICommand
    {
        public event Action Finish;

        /// <summary>
        /// The time of the last entry becomes the whole move's duration in OnEnterState.
        /// </summary>
        public List<PointWithTime> points = new List<PointWithTime>();
        public float tau = 0.5f;
        public SplineEasing easing;

        /// <summary>
        /// When false, the first point's own position is used in place of supportPoint.
        /// </summary>
        public bool useSupportPoint;
        public Vector3 supportPoint;

        /// <summary>
        /// When false, the last point's own position is used in place of endSupportPoint.
        /// </summary>
        public bool useEndSupportPoint;
        public Vector3 endSupportPoint;

        private CommandContext context;
        private GameObject obj;
        private SplineIterator splineIterator;
        private float duration;
        private float elapsedTime;
        private float pathLength;
        private bool activated;
        private ValueEasing easingFunction;
        /// <summary>
        /// When set, applyPosition moves the object but leaves its rotation untouched.
        /// </summary>
        public bool ignoreRotation;

        public void SetContext(CommandContext _context)
        {
            context = _context;
        }

        /// <summary>
        /// Maps the iterator's local position and alignment through the context into world space.
        /// </summary>
        void applyPosition()
        {
            obj.transform.position = context.transformPoint(splineIterator.Position);
            if(!ignoreRotation)
                obj.transform.rotation = context.transformQuaternion(splineIterator.Alignment);
        }

        void setEasingFunction()
        {
            easingFunction = new ValueEasing(0, 1, duration, easing);
        }

        public void OnEnterState()
        {
            obj = context.GetGameObject();

            List<SplinePoint> splinePoints = null;
            Vector3 sup = points[0].point;

            if(useSupportPoint)
                sup = supportPoint;

            Vector3 end = points[points.Count -1].point;
            if(useEndSupportPoint)
                end = endSupportPoint;

            // The same arguments (spacing 1.0f, tau and both support positions) are used in
            // OnDrawGizmos, so the editor preview follows the runtime route.
            splinePoints = SplineUtil.GetEquidistantPoints(points, 1.0f, tau, sup, end);

            splineIterator = new SplineIterator(splinePoints);
            pathLength = splineIterator.Length;

            // Snaps the object to the path start before the first update, so it does not start
            // from wherever it was.
            applyPosition();
            elapsedTime = 0;
            // Duration is set before setEasingFunction because that method reads it to build the
            // easing.
            duration = points[points.Count -1].time;
            setEasingFunction();

            activated = true;
        }

        public void OnExitState()
        {
            obj = null;
        }

        public void OnUpdate()
        {
            if(activated == true)
            {
                // Time is scaled by TimeManager.TimeScale, so a slowed game slows the move too.
                elapsedTime += Time.deltaTime * TimeManager.TimeScale;
                easingFunction.SetTime(elapsedTime);

                // The easing value picks a target distance. With pathLength 20 and Current 0.25
                // the target is 5, and if the iterator sits at 3 it is advanced by 2.
                float dist = pathLength * easingFunction.Current;
                float diff = dist - splineIterator.Distance;

                splineIterator.Increase(diff, true);

                applyPosition();

                // Clearing activated stops further updates, so Finish is raised once.
                if(splineIterator.EndReached == true)
                {
                    activated = false;

                    if(Finish != null)
                        Finish();
                }
            }
        }

        public void OnDrawGizmos(Transform _transform, bool _selected)
        {
            // Fewer than two points gives no line to draw, so the preview is skipped.
            if(points.Count < 2)
                return;

            List<SplinePoint> splinePoints = null;
            Vector3 sup = points[0].point;

            if(useSupportPoint)
                sup = supportPoint;

            Vector3 end = points[points.Count -1].point;
            if(useEndSupportPoint)
                end = endSupportPoint;

            splinePoints = SplineUtil.GetEquidistantPoints(points, 1.0f, tau, sup, end);

            Gizmos.color = new Color(60.0f/255.0f, 130.0f/255.0f, 130.0f/255.0f);
            if(_selected)
                Gizmos.color = Color.yellow;

            // Preview points are mapped with the given transform's rotation and position, not
            // through the command context.
            Vector3 prev = _transform.rotation * splinePoints[0].Point + _transform.position;
            for(int i = 1; i < splinePoints.Count; ++i)
            {
                Vector3 cur = _transform.rotation * splinePoints[i].Point + _transform.position;
                Gizmos.DrawLine(prev, cur);
                prev = cur;
            }
        }

        public SerializableCommand Serialize()
        {
            SerializableCommand data = new SerializableCommand();
            data.type = CommandType.MoveOnSplineCmd;
            data.PushFloat(tau);
            data.PushInt((int)easing);
            data.PushBool(useSupportPoint);
            data.PushBool(useEndSupportPoint);
            data.PushBool(ignoreRotation);

            // Optional vectors go into the points list ahead of the path points. Deserialize
            // relies on this: it reads them first and takes everything left as the path.
            if(useSupportPoint)
                data.PushVector(supportPoint);

            if(useEndSupportPoint)
                data.PushVector(endSupportPoint);

            data.PushPoints(points);

            return data;
        }

        public void Deserialize(SerializableCommand _data)
        {
            tau = _data.ReadFloat();
            easing = (SplineEasing)_data.ReadInt();
            useSupportPoint = _data.ReadBool();
            useEndSupportPoint = _data.ReadBool();
            ignoreRotation = _data.ReadBool();

            if(useSupportPoint)
                supportPoint = _data.ReadVector();

            if(useEndSupportPoint)
                endSupportPoint = _data.ReadVector();

            points = _data.ReadRemainingPoints();
        }

        public ICommand Clone()
        {
            MoveOnSplineCmd clone = new MoveOnSplineCmd();
            clone.tau = tau;
            clone.easing = easing;
            clone.useSupportPoint = useSupportPoint;
            clone.useEndSupportPoint = useEndSupportPoint;
            clone.ignoreRotation = ignoreRotation;
            clone.supportPoint = supportPoint;
            clone.endSupportPoint = endSupportPoint;
            // The clone shares this points list rather than copying it, so changes to the list are
            // seen by both.
            clone.points = points;
            return clone;
        }
    }
}
