/*
 * Reports a password change outcome. Success stays false unless set.
 */
using System;


namespace Lantano.LORBELIA.MAUI.Models
{
    public class DBChangePassResult: BaseModel
    {
        public bool Success { get; set; } = false;
        public String Message { get; set; }
    }
}
