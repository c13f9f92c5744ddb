/*
 * Stores a number as a mantissa and a level, with value Number × 1000^Level. Adding and removing
 * bring both operands to a common level in ProcessNumber, then ValidateNumber renormalizes the
 * mantissa and clamps it at zero. Comparisons with another instance check the level before the
 * mantissa, and comparisons with an int expand the value.
 */
using System;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;

namespace QualeMex.Assets.Scripts.GameData.Base
{
    [Serializable]
    public class BaseNumberData {
        [SerializeField]
        protected int _level = 0;

        [SerializeField]
        protected float _number = 0;

        public BaseNumberData(int level, float number) {
            _level = level;
            _number = number;
        }
        public BaseNumberData(BaseNumberData data) {
            _level = data.Level;
            _number = data.Number;
        }

        /// <summary>
        /// Compares raw fields exactly, so 1000 at level 0 and 1 at level 1 are not equal.
        /// </summary>
        protected bool Equals(BaseNumberData other) {
            return _level == other._level && _number.Equals(other._number);
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) {
                return false;
            }

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            // Instances of different runtime types never compare equal, even when their fields
            // match.
            if (obj.GetType() != GetType()) {
                return false;
            }

            return Equals((BaseNumberData) obj);
        }

        public override int GetHashCode() {
            unchecked {
                return (_level * 397) ^ _number.GetHashCode();
            }
        }

        public static bool operator >=(BaseNumberData data1, BaseNumberData data2)
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (data1.Level != data2.Level)
            {
                return data1.Level >= data2.Level;
            }

            return data1.Number >= data2.Number;
        }
        
        public static bool operator <=(BaseNumberData data1, BaseNumberData data2)
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (data1.Level != data2.Level)
            {
                return data1.Level <= data2.Level;
            }

            return data1.Number <= data2.Number;
        }

        public static bool operator ==(BaseNumberData data, int value) {
            // Equality with an int goes through Utility.ConvertMoneyDataToInt, not the Math.Pow
            // expansion the relational operators use.
            return Utility.ConvertMoneyDataToInt(data) == value;
        }
        public static bool operator !=(BaseNumberData data, int value) {
            return !(data == value);
        }
        public static bool operator >(BaseNumberData data, int value) {
            // Expands to the full value as a double, e.g. 2.5 at level 2 gives 2,500,000.
            return data.Number * Math.Pow(1000, data.Level) > value;
        }
        public static bool operator <(BaseNumberData data, int value) {
            return data.Number * Math.Pow(1000, data.Level) < value;
        }

        public static BaseNumberData operator -(BaseNumberData data) {
            // Copies the level and negates only the mantissa; RemoveNumber adds this negated copy.
            return new BaseNumberData(data) {_number = -data.Number};
        }

        /// <summary>
        /// Shifts by at most one level per call: 1500 at level 1 becomes 1.5 at level 2, and 0.5 at
        /// level 2 becomes 500 at level 1. At level 0 a mantissa below 1 stays, and a negative
        /// mantissa becomes 0.
        /// </summary>
        protected void ValidateNumber() {
            if (_number > 999) {
                _number /= 1000;
                _level++;
            }

            if (_number < 1 && _level > 0) {
                _number *= 1000;
                _level--;
            }

            if (_level < 0) {
                _level = 0;
            }

            if (_number < 0) {
                _number = 0;
            }
        }

        public int Level => _level;

        public float Number => _number;

        public void ResetNumber(float to = 1f) {
            _number = to;
            _level = 0;
        }

        public void AddNumber(BaseNumberData number) {
            ProcessNumber(number);
        }
        
        public void RemoveNumber(BaseNumberData number) {
            ProcessNumber(-number);
        }

        public void AddNumber(float number) {
            // Scales the plain amount down to the current level: at level 2, adding 3000 adds
            // 0.003 to the mantissa.
            var zero = 1f;
            for (var i = 0; i < _level; i++) {
                zero *= 1000;
            }

            _number += number / zero;
            ValidateNumber();
        }

        private void ProcessNumber(BaseNumberData data) {
            // Each level of difference becomes three powers of ten, so the operand at the lower
            // level has its mantissa divided down to the higher level.
            var dLevel = _level - data.Level;
            var zeroCount = Mathf.Abs(dLevel * 3);

            if (dLevel == 0) {
                _number += data.Number;
            } else {
                var zeroNumber = 1f;
                for (var i = 0; i < zeroCount; i++) {
                    zeroNumber *= 10;
                }

                if (dLevel > 0) {
                    // Example: 2.5 at level 1 plus 300 at level 0 gives 2.5 + 0.3 = 2.8 at level
                    // 1.
                    _number += data.Number / zeroNumber;
                } else {
                    // Example: 500 at level 0 plus 1.2 at level 1 gives 1.2 + 0.5 = 1.7 and adopts
                    // level 1.
                    _number = data.Number + _number / zeroNumber;
                    _level = data.Level;
                }
            }
            // Removing more than is held ends at zero: 2 at level 1 minus 3 at level 1 gives -1,
            // which becomes -1000 at level 0 and is then clamped to 0.
            ValidateNumber();
        }
    }
}
