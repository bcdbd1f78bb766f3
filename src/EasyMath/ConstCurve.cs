using System;
using UnityEngine;

namespace EasyMath
{
    /// <summary>
    /// The bend of a path from a start to a target over a total time. Subclasses drive it and
    /// place it; EvaluateCurve gives its own point in the frame whose origin is the start and whose
    /// z runs along m_targetVector.
    /// </summary>
    public abstract class ConstCurve
    {
        protected float m_totalCurveTime;
        protected float m_elapsedTime;
        protected float m_normalizedTime;
        protected Vector3 m_targetVector;
        private Vector3 m_startPos;
        private float m_rotation;

        protected ConstCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation)
        {
            m_totalCurveTime = totalCurveTime;
            m_startPos = startPos;
            m_rotation = rotation;
            ResetTargetVector(targetPos);
        }

        /// <summary>
        /// A given startPos moves the start; m_targetVector becomes the target less the start.
        /// </summary>
        public virtual void ResetTargetVector(Vector3 targetPos, Vector3? startPos = null)
        {
            if (startPos.HasValue)
            {
                m_startPos = startPos.Value;
            }
            m_targetVector = targetPos - m_startPos;
        }

        /// <summary>
        /// A parabola on local y, tan(rotation°)·d·t·(1 − t) with d the length of m_targetVector:
        /// zero at both ends, and a straight line for rotation 0. It has no z: the subclass adds
        /// the forward motion.
        /// </summary>
        protected Vector3 EvaluateCurve(float normalizedTime)
        {
            float bend = (float)Math.Tan(m_rotation * Math.PI / 180) * m_targetVector.magnitude;
            return new Vector3(0, bend * normalizedTime * (1 - normalizedTime), 0);
        }

        public abstract Vector3? UpdateCurvePosByDeltaTime(float deltaTime);

        public abstract Vector3? UpdateCurvePosByNormalizedTime(float normalizedTime);

        public abstract void Clear();
    }
}
