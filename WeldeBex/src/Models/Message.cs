/*
 * Carries one message record: an id, a timestamp, a numeric source, a description with an optional
 * value, and a level and message type.
 */
using System;

namespace WeldeBex.Models
{
    public class Message
    {
        public int MessageId { get; set; }
        public DateTime Date { get; set; }
        public int Source { get; set; }
        public string OptionalValue { get; set; }
        public string Description { get; set; }
        public int LevelId { get; set; }
        public string LevelDescription { get; set; }
        public int MessageTypeId { get; set; }
    }
}
