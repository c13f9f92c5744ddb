using System;
using QualeMex.Assets.Scripts.GameData.Base;

namespace QualeMex.Assets.Scripts.GameData.Data
{
    /// <summary>
    /// The player's money, as a mantissa and a power of 1000.
    /// </summary>
    [Serializable]
    public class MoneyData : BaseNumberData
    {
        public MoneyData(int level, float number) : base(level, number)
        {
        }
    }
}
