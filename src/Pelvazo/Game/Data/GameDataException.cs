/*
 * Exception for invalid board data; ToString returns only the "Invalid JSON Data!" prefix and the
 * message.
 */
using System;

namespace Pelvazo.Game.Data
{
    public class GameDataException : Exception
    {
        public GameDataException(string message) : base(message)
        {

        }

        public override string ToString()
        {
            return string.Format("Invalid JSON Data! " + Message);
        }
    }
}
