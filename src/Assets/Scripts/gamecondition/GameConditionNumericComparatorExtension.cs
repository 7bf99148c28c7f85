/*
 * Extension methods that apply a numeric comparator to long, float or int values and a boolean
 * comparator to a flag. The first argument is the measured value and the second the threshold, so
 * greater with (7, 5) is true.
 */
using aldetor;
using UnityEngine;

namespace aldetor
{
    public static class GameConditionNumericComparatorExtension
    {
        public static bool eval(this GameConditionNumericComparator _type, long _val1, long _val2)
        {
            // Each comparator is tested in turn; a value outside the five named members falls
            // through to false. greaterOrEqual with (5, 5) gives true, greater with (5, 5) false.
            if (_type == GameConditionNumericComparator.equals)
            {
                return (_val1 == _val2);
            }
            if (_type == GameConditionNumericComparator.greater)
            {
                return (_val1 > _val2);
            }
            if (_type == GameConditionNumericComparator.greaterOrEqual)
            {
                return (_val1 >= _val2);
            }
            if (_type == GameConditionNumericComparator.less)
            {
                return (_val1 < _val2);
            }
            return _type == GameConditionNumericComparator.lessOrEqual && _val1 <= _val2;
        }

        /// <summary>
        /// Same rules for floats; equals is an exact comparison, so values differing only by
        /// rounding are not equal.
        /// </summary>
        public static bool eval(this GameConditionNumericComparator _type, float _val1, float _val2)
        {
            if (_type == GameConditionNumericComparator.equals)
            {
                return (_val1 == _val2);
            }
            if (_type == GameConditionNumericComparator.greater)
            {
                return (_val1 > _val2);
            }
            if (_type == GameConditionNumericComparator.greaterOrEqual)
            {
                return (_val1 >= _val2);
            }
            if (_type == GameConditionNumericComparator.less)
            {
                return (_val1 < _val2);
            }
            return _type == GameConditionNumericComparator.lessOrEqual && _val1 <= _val2;
        }

        /// <summary>
        /// Int version, used by PlayedMissionsCondition and TechLevelCondition.
        /// </summary>
        public static bool eval(this GameConditionNumericComparator _type, int _val1, int _val2)
        {
            if (_type == GameConditionNumericComparator.equals)
            {
                return (_val1 == _val2);
            }
            if (_type == GameConditionNumericComparator.greater)
            {
                return (_val1 > _val2);
            }
            if (_type == GameConditionNumericComparator.greaterOrEqual)
            {
                return (_val1 >= _val2);
            }
            if (_type == GameConditionNumericComparator.less)
            {
                return (_val1 < _val2);
            }
            return _type == GameConditionNumericComparator.lessOrEqual && _val1 <= _val2;
        }

        /// <summary>
        /// isTrue returns the flag itself, isFalse its negation, and any other comparator value
        /// returns false.
        /// </summary>
        public static bool eval(this GameConditionBooleanComparator _type, bool _val)
        {
            bool val = true;

            if (_type == GameConditionBooleanComparator.isTrue)
            {
                return _val == val;
            }
            if(_type == GameConditionBooleanComparator.isFalse)
            {
                return _val != val;
            }
            return false;
        }
    }
}
