/*
 * Holds a user's position as longitude and latitude in two plain double auto-properties, with no
 * checks on range or units.
 */
namespace FyberPlugin

{
       public class Location
        {
            /// <summary>
            /// Gets and setss the longitude of the user's location as a double value.
            /// </summary>
            public double Long
            {
                get;
                set;
            }

            /// <summary>
            /// Gets and sets the latitude of the user's location as a double value.
            /// </summary>
            public double Lat
            {
                get;
                set;
            }
    }
}
