using System;
using System.Collections.Generic;
using Ralleno.Common.Enums;
using UnityEngine;
using Ralleno.Controllers;


/// <summary>
///  MWChangeItemHandler is temporary method to deposit/withdraw some coins/credtis/etc.
///  It handle all responses from server when server wants to change some user's resources
///  This data comes for any request as dictionary named changeItems:
///  {"coinBalance":100}
///  This key can be:
///  coinBalance => user.CoinBalance
///  credit => user.Credits
///  coins => user.Coins
///  spins => user.Spins
///  tokens => user.Tokens
/// </summary>
public class MWChangeItemHandler
{
    public static void Update(Dictionary<string, object> changeItems)
    {
        if (changeItems == null)
        {
            return;
        }

        foreach (var item in changeItems)
        {
            string key = char.ToLowerInvariant(item.Key[0]) + item.Key.Substring(1);
            int value = 0;
            if (int.TryParse(item.Value.ToString(), out value))
            {
                GameResourceType type;
                try
                {
                    type = (GameResourceType) Enum.Parse(typeof(GameResourceType), key);
                }
                catch(Exception)
                {
                    Debug.Log("MWChangeItemHandler: can't parse " + key);
                    continue;
                }

                switch (type)
                {
                    case GameResourceType.coinBalance:
                        UserController.Instance.CoinBalance = value;
                        break;

                    case GameResourceType.credit:
                        UserController.Instance.Credits = value;
                        break;

                    case GameResourceType.coins:
                        UserController.Instance.Coins = value;
                        break;

                    case GameResourceType.spins:
                        UserController.Instance.Spins = value;
                        break;

                    case GameResourceType.tokens:
                        UserController.Instance.Tokens = value;
                        break;
                }
            }
        }
    }
}
