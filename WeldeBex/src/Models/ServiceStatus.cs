/*
 * Holds one service status: a timestamp, a numeric status and a message.
 */
using System;

namespace WeldeBex.Models
{
    public class ServiceStatus
    {
        public DateTime DateTime { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}
