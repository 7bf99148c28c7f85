/*
 * Turns a level into a tunable value using the selected formula. With a = 2, b = 0.5 and level 4,
 * Linear gives 4 and CappedLinear clamps 4 into [min, max]. Static returns a alone, and any other
 * type gives 0.
 */
using System;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class BalancingFormula
    {
        public FormulaType Type = FormulaType.Linear;

        public float a;
        public float b;
        public float c;

        public float min;
        public float max;

        /// <summary>
        /// Switches the formula to Static, so b, c, min and max no longer affect the result.
        /// </summary>
        public void SetStaticVal(float _val)
        {
            Type = FormulaType.Static;
            a = _val;
        }

        public float GetValueByLevel(float _level)
        {
            switch (Type)
            {
                case FormulaType.Static:
                    return a;
                case FormulaType.Linear:
                    return a + b * _level;
                case FormulaType.CappedLinear:
                    return Mathf.Clamp(a + b * _level, min, max);
                default:
                    return 0;
            }
        }
    }
}
