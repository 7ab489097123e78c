// Stand-in for the I2 Localization plug-in (I2.Loc: ScriptLocalization, Localize), English only, written for this project's calls only.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>The English text of each term, one property per term.</summary>
    public static class ScriptLocalization
    {
        public static string Bonus => "Bonus";
        public static string Coins => "Coins";
        public static string CoinsReceived => "Coins Received";
        public static string Deaths => "Deaths";
        public static string DoubleCoins => "Double Coins";
        public static string GetCoins => "Get {0} Coins";
        public static string HourFL => "hour";
        public static string Level => "Level";
        public static string LevelCompleted => "Level {0} Completed";
        public static string MinuteFL => "min";
        public static string NotAvailable => "Not Available";
        public static string Purchased => "Purchased";
        public static string Reward => "Reward";
        public static string SecondFL => "sec";
        public static string Select => "Select";
        public static string SpendCoins => "Spend Coins";
        /// <summary>How the level's coins are worked out: {0} Total, {1} Reward, {2} Deaths, {3} Bonus.</summary>
        public static string Tip => "{0} = ({1} - {2}) x ({3} + 1)";
        public static string Total => "Total";
        public static string Unlock => "Unlock";
        public static string Version => "Version";
    }

    /// <summary>
    /// Localizes the Text on its object when enabled: MainTranslation is set to the term's text, the
    /// callback may change it, then it is written into the Text (an empty translation is not written).
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public static string MainTranslation;

        public string Term = "";

        public UnityEvent LocalizeEvent = new UnityEvent();

        private void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            PropertyInfo term = string.IsNullOrEmpty(Term) ? null : typeof(ScriptLocalization).GetProperty(Term, BindingFlags.Public | BindingFlags.Static);
            MainTranslation = term != null ? (string)term.GetValue(null) : null;
            if (LocalizeEvent != null) LocalizeEvent.Invoke();
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(MainTranslation)) text.text = MainTranslation;
        }
    }
}
