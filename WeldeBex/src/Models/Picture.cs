/*
 * Holds pictures as filename and data string pairs, grouped with a count of pictures available and
 * a CurrentSlice.
 */
using System.Collections.Generic;

namespace WeldeBex.Models
{
    public class Picture
    {
        public string Filename { get; set; }

        public string Data { get; set; }
    }

    public class PicturesData
    {
        public List<Picture> Pictures { get; set; }

        public int NumberOfPicturesAvailable { get; set; }

        public CurrentSlice CurrentSlice { get; set; }
    }
}
