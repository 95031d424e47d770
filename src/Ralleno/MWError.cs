/*
 * Maps a numeric result code to a message for the user, with text for four negative codes and for
 * 1.
 */
namespace Ralleno
{
    public static class MWError
    {
        public static string GetDescription(int errorCode)
        {
            switch (errorCode)
            {
                case -5:
                    return "Not enough Mall Dollars";

                case -7:
                    return "Not enough Mall Credits";

                case -14:
                    return "This item is not in your storage";

                case -15:
                    return "You already own this item.\nPlease try to reload your game.";

                case 1:
                    return "Operation successful";
            }

            // Any other code, zero included, gets this generic message.
            return "Unexpected error occured";
        }
    }
}
