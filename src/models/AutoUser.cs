/*
 * A pair of strings a and b, valid only when both are non-blank. Equality and the hash code both
 * compare the two values.
 */
using System;

namespace dorlaro.models
{
    public class AutoUser
    {
        public string a { get; set; }
        public string b { get; set; }
        internal bool IsValid()
        {
            return !String.IsNullOrWhiteSpace(this.a) && !String.IsNullOrWhiteSpace(this.b);
        }

        public override int GetHashCode()
        {
            return (a, b).GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return obj is AutoUser other && this.a == other.a && this.b == other.b;
        }
    }
}
