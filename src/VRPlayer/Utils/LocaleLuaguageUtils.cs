/*
 * Checks Application.systemLanguage against single languages and returns true on a match. Each
 * check is independent, so for any language outside these six, every method returns false.
 */
using UnityEngine;

namespace VRPlayer.Utils
{
    public class LocaleLuaguageUtils
    {
        //国家语言环境 中文 zh_CN or  en_US
        public static bool isCN()
        {
            // All three Chinese values of SystemLanguage count as Chinese, so both simplified and
            // traditional settings return true.
            if (Application.systemLanguage == SystemLanguage.Chinese
                    || Application.systemLanguage == SystemLanguage.ChineseSimplified
                    || Application.systemLanguage == SystemLanguage.ChineseTraditional)
                return true;
            else
                return false;
        }

        public static bool isEN()
        {
            if (Application.systemLanguage == SystemLanguage.English)
                return true;
            else
                return false;
        }

        public static bool isJA()
        {
            if (Application.systemLanguage == SystemLanguage.Japanese)
                return true;
            else
                return false;
        }

        public static bool isKO()
        {
            if (Application.systemLanguage == SystemLanguage.Korean)
                return true;
            else
                return false;
        }

        public static bool isFR()
        {
            if (Application.systemLanguage == SystemLanguage.French)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true only for SystemLanguage.German.
        /// </summary>
        public static bool isGE()
        {
            if (Application.systemLanguage == SystemLanguage.German)
                return true;
            else
                return false;
        }
    }
}
