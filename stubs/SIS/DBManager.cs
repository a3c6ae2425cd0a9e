// Stand-in for the store plug-in's database, a paid add-on that can't be had: funds per currency
// and player data per key, held in memory.
using System.Collections.Generic;

namespace SIS
{
    public static class DBManager
    {
        private static Dictionary<string, int> funds = new Dictionary<string, int>();
        private static Dictionary<string, int> playerData = new Dictionary<string, int>();

        public static int GetFunds(string currency)
        {
            return funds.GetValueOrDefault(currency);
        }

        public static void IncreaseFunds(string currency, int amount)
        {
            funds[currency] = GetFunds(currency) + amount;
        }

        public static int GetPlayerData(string key)
        {
            return playerData.GetValueOrDefault(key);
        }

        public static void IncrementPlayerData(string key, int amount)
        {
            playerData[key] = GetPlayerData(key) + amount;
        }
    }
}
