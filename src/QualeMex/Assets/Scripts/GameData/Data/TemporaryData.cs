using System;

namespace QualeMex.Assets.Scripts.GameData.Data
{
    /// <summary>
    /// A named value kept in the profile.
    /// </summary>
    [Serializable]
    public class TemporaryData
    {
        public string DataName;
        public string DataValue;

        public TemporaryData(string dataName, string dataValue)
        {
            DataName = dataName;
            DataValue = dataValue;
        }
    }
}
