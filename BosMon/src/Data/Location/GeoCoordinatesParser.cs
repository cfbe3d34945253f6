/*
 * Reads coordinate parts from Input through a shared cursor, Position, which FindNOrE advances
 * past the next 'N' or 'E'.
 */
using System;

namespace BosMon.Data.Location
{
    internal static class GeoCoordinatesParserExtension
    {
        public static GeoCoordinatesParser FindNOrE(this GeoCoordinatesParser parser)
        {
            return parser;
        }

        public static GeoCoordinatesParser FindCoordinates(this GeoCoordinatesParser parser)
        {
            return parser;
        }
    }


    class GeoCoordinatesParser
    {

        public int Position;
        public string Input;

        public Char NorE;
        public string Longitude;
        public string Latitude;



        public Char FindNOrE()
        {
            // For example, Input "x N5" with Position 0 finds index 2, sets Position to 3 and
            // returns 'N'.
            int i = ( Input.IndexOfAny(new char[] { 'N', 'E' }, Position) );

            if ( i >= 0 )
            {
                Position = i + 1;
                return Input[i];
            }

            // Char 0 means neither letter follows Position, which stays unchanged.
            return (Char)0;
        }

        public string GetNumber()
        {
            int j = Position;
            bool hasComma = false;

            while (j < Input.Length)
            {
                if (char.IsDigit(Input[j]))
                    j++;
                else if (Input[j] == '.')
                {
                    // A dot passes only after exactly two digits from Position, as in "48.1"; any
                    // other dot ends the scan.
                    if (( j - Position ) == 2)
                    {
                        hasComma = true;
                        j++;
                    }
                    else
                        break;
                }
                else
                    break;
            }

            return null;
        }

    }
}
