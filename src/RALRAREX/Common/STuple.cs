using System;
using System.Text;
using System.Collections.Generic;

namespace RALRAREX.Common
{
    /// <summary>
    /// Tuple class
    /// </summary>
    public static class STuple
    {
        ///////////////////////////////////////////////////////////////////////
        // Type Inference
        
        /// <summary>
        /// create tuple with type inference
        /// </summary>
        /// <typeparam name="T1">type of item 1</typeparam>
        /// <typeparam name="T2">type of item 2</typeparam>
        /// <param name="i1">item 1</param>
        /// <param name="i2">item 2</param>
        /// <returns>Tuple that hold type inference values</returns>
        public static STuple<T1, T2>  New<T1, T2>(T1 i1, T2 i2)
        {
            return new STuple<T1, T2>(i1, i2);
        }

        /// <summary>
        /// create tuple with type inference
        /// </summary>
        /// <typeparam name="T1">type of item 1</typeparam>
        /// <typeparam name="T2">type of item 2</typeparam>
        /// <typeparam name="T3">type of item 3</typeparam>
        /// <param name="i1">item 1</param>
        /// <param name="i2">item 2</param>
        /// <param name="i3">item 3</param>
        /// <returns>Tuple that hold type inference values</returns>
        public static STuple<T1, T2, T3>  New<T1, T2, T3>(T1 i1, T2 i2, T3 i3)
        {
            return new STuple<T1, T2, T3>(i1, i2, i3);
        }

        /// <summary>
        /// create tuple with type inference
        /// </summary>
        /// <typeparam name="T1">type of item 1</typeparam>
        /// <typeparam name="T2">type of item 2</typeparam>
        /// <typeparam name="T3">type of item 3</typeparam>
        /// <typeparam name="T4">type of item 4</typeparam>
        /// <param name="i1">item 1</param>
        /// <param name="i2">item 2</param>
        /// <param name="i3">item 3</param>
        /// <param name="i4">item 4</param>
        /// <returns>Tuple that hold type inference values</returns>
        public static STuple<T1, T2, T3, T4>  New<T1, T2, T3, T4>(T1 i1, T2 i2, T3 i3, T4 i4)
        {
            return new STuple<T1, T2, T3, T4>(i1, i2, i3, i4);
        }

        /// <summary>
        /// create tuple with type inference
        /// </summary>
        /// <typeparam name="T1">type of item 1</typeparam>
        /// <typeparam name="T2">type of item 2</typeparam>
        /// <typeparam name="T3">type of item 3</typeparam>
        /// <typeparam name="T4">type of item 4</typeparam>
        /// <typeparam name="T5">type of item 5</typeparam>
        /// <param name="i1">item 1</param>
        /// <param name="i2">item 2</param>
        /// <param name="i3">item 3</param>
        /// <param name="i4">item 4</param>
        /// <param name="i5">item 5</param>
        /// <returns>Tuple that hold type inference values</returns>
        public static STuple<T1, T2, T3, T4, T5>  New<T1, T2, T3, T4, T5>(T1 i1, T2 i2, T3 i3, T4 i4, T5 i5)
        {
            return new STuple<T1, T2, T3, T4, T5>(i1, i2, i3, i4, i5);
        }

        /// <summary>
        /// create tuple with type inference
        /// </summary>
        /// <typeparam name="T1">type of item 1</typeparam>
        /// <typeparam name="T2">type of item 2</typeparam>
        /// <typeparam name="T3">type of item 3</typeparam>
        /// <typeparam name="T4">type of item 4</typeparam>
        /// <typeparam name="T5">type of item 5</typeparam>
        /// <typeparam name="T6">type of item 6</typeparam>
        /// <param name="i1">item 1</param>
        /// <param name="i2">item 2</param>
        /// <param name="i3">item 3</param>
        /// <param name="i4">item 4</param>
        /// <param name="i5">item 5</param>
        /// <param name="i6">item 6</param>
        /// <returns>Tuple that hold type inference values</returns>
        public static STuple<T1, T2, T3, T4, T5, T6>  New<T1, T2, T3, T4, T5, T6>(T1 i1, T2 i2, T3 i3, T4 i4, T5 i5, T6 i6)
        {
            return new STuple<T1, T2, T3, T4, T5, T6>(i1, i2, i3, i4, i5, i6);
        }

        ///////////////////////////////////////////////////////////////////////
        // Implementation helpers

        internal static int HashCodes(int h1, int h2)
        {
            return ((h1 << 5) + h1) ^ h2;
        }
    }

    /// <summary>
    /// Tuple structure with two items, this can be accessed in item name Item1, Item2.
    /// </summary>
    /// <typeparam name="T1">type of item 1</typeparam>
    /// <typeparam name="T2">type of item 2</typeparam>
    [Serializable]
    public struct STuple<T1, T2> : IEquatable<STuple<T1, T2>>, IComparable<STuple<T1, T2>>, IComparable
    {
        /// <summary>
        /// The 1st Item for this tuple
        /// </summary>
        public  T1      Item1;

        /// <summary>
        /// The 2nd Item for this tuple
        /// </summary>
        public  T2      Item2;

        /// <summary>
        /// Structure construct from each item values
        /// </summary>
        /// <param name="item1">item 1</param>
        /// <param name="item2">item 2</param>
        public STuple(T1 item1, T2 item2)
        {
            Item1           = item1;
            Item2           = item2;
        }

        /// <summary>
        /// Unpack the components that hold the tuple
        /// </summary>
        /// <param name="t1">item 1</param>
        /// <param name="t2">item 2</param>
        public void Unpack(out T1 t1, out T2 t2)
        {
            t1              = Item1;
            t2              = Item2;
        }

        /// <summary>
        /// evaluate two tuple values are equals
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>This value same with other tuple object contents</returns>
        public bool Equals(STuple<T1, T2> other)
        {
            return EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                   EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
        }

        /// <summary>
        /// Compare two tuple to determine the values align order
        /// </summary>
        /// <param name="other">A tuple to compare with this</param>
        /// <returns>result of compare (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(STuple<T1, T2> other)
        {
            int     comparison;

            comparison = Comparer<T1>.Default.Compare(Item1, other.Item1);
            if (0 != comparison) return comparison;

            comparison = Comparer<T2>.Default.Compare(Item2, other.Item2);
            return comparison;
        }

        /// <summary>
        /// Get hash code of this tuple
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            return STuple.HashCodes(
                EqualityComparer<T1>.Default.GetHashCode(Item1), 
                EqualityComparer<T2>.Default.GetHashCode(Item2));
        }

        /// <summary>
        /// evaluate two object values are equals [two objects types must same]
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>This value same with other tuple object contents</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is STuple<T1, T2>)) return false;
            return Equals((STuple<T1, T2>)obj);
        }

        /// <summary>
        /// Compare two object to determine the values align order [two objects types must same]
        /// </summary>
        /// <param name="obj">A tuple to compare with this</param>
        /// <returns>result of compare (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(Object obj)
        {
            if (obj == null) return 1;
            return CompareTo((STuple<T1, T2>)obj);
        }

        /// <summary>
        /// Convert this tuple values to string
        /// </summary>
        /// <returns>converted string from this</returns>
        public override string ToString()
        {
            StringBuilder       sb = new StringBuilder();
            sb.Append('<').Append(Item1).Append(';').Append(Item2).Append('>');
            return sb.ToString();
        }

        /// <summary>
        /// evaluate two tuple values are equals
        /// </summary>
        /// <param name="x">acutually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are same with y tuple values</returns>
        public static bool operator ==(STuple<T1, T2> x, STuple<T1, T2> y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// evaluate two tuple values are different
        /// </summary>
        /// <param name="x">acutually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are different from y tuple values</returns>
        public static bool operator !=(STuple<T1, T2> x, STuple<T1, T2> y)
        {
            return !x.Equals(y);
        }

        /// <summary>
        /// evaluate two tuple values are compared to x less than y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are less than y tuple values</returns>
        public static bool operator <(STuple<T1, T2> x, STuple<T1, T2> y)
        {
            return x.CompareTo(y) < 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x less than or equal to y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are less than or equal to y tuple values</returns>
        public static bool operator <= (STuple<T1, T2> x, STuple<T1, T2> y)
        {
            return x.CompareTo(y) <= 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x greater than y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are braeger than y tuple values</returns>
        public static bool operator >(STuple<T1, T2> x, STuple<T1, T2> y)
        {
            return x.CompareTo(y) > 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x greater than or equal to y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are braeger than or equal to y tuple values</returns>
        public static bool operator >= (STuple<T1, T2> x, STuple<T1, T2> y)
        {
            return x.CompareTo(y) >= 0;
        }
    }
    //--------------------------------------------------

    //--------------------------------------------------
    /// <summary>
    /// Tuple structure with three items, this can be accessed by Item1, Item2, and Item3.
    /// </summary>
    /// <typeparam name="T1">type of item 1</typeparam>
    /// <typeparam name="T2">type of item 2</typeparam>
    /// <typeparam name="T3">type of item 3</typeparam>
    [Serializable]
    public struct STuple<T1, T2, T3> : IEquatable<STuple<T1, T2, T3>>, IComparable<STuple<T1, T2, T3>>, IComparable
    {
        /// <summary>
        /// item 1
        /// </summary>
        public T1       Item1;

        /// <summary>
        /// item 2
        /// </summary>
        public T2       Item2;

        /// <summary>
        /// item 3
        /// </summary>
        public T3       Item3;

        /// <summary>
        /// construct this structure by arguments
        /// </summary>
        /// <param name="item1">item 1</param>
        /// <param name="item2">item 2</param>
        /// <param name="item3">item 3</param>
        public STuple(T1 item1, T2 item2, T3 item3)
        {
            Item1       = item1;
            Item2       = item2;
            Item3       = item3;
        }

        /// <summary>
        /// unpack item values
        /// </summary>
        /// <param name="t1">item 1</param>
        /// <param name="t2">item 2</param>
        /// <param name="t3">item 3</param>
        public void Unpack(out T1 t1, out T2 t2, out T3 t3)
        {
            t1          = Item1;
            t2          = Item2;
            t3          = Item3;
        }

        /// <summary>
        /// eualuate this tuple values are equals to other
        /// </summary>
        /// <param name="other">other to compare this</param>
        /// <returns>true when the values are same</returns>
        public bool Equals(STuple<T1, T2, T3> other)
        {
            return  EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                    EqualityComparer<T2>.Default.Equals(Item2, other.Item2) &&
                    EqualityComparer<T3>.Default.Equals(Item3, other.Item3);
        }

        /// <summary>
        /// compare other tuple to this
        /// </summary>
        /// <param name="other">other to compare this</param>
        /// <returns>comparision result (0: same)</returns>
        public int CompareTo(STuple<T1, T2, T3> other)
        {
            int         comparison;

            comparison  = Comparer<T1>.Default.Compare(Item1, other.Item1);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T2>.Default.Compare(Item2, other.Item2);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T3>.Default.Compare(Item3, other.Item3);
            return comparison;
        }

        /// <summary>
        /// calclulate hash code
        /// </summary>
        /// <returns>value of hash code</returns>
        public override int GetHashCode()
        {
            return STuple.HashCodes(STuple.HashCodes(
                EqualityComparer<T1>.Default.GetHashCode(Item1),
                EqualityComparer<T2>.Default.GetHashCode(Item2)),
                EqualityComparer<T3>.Default.GetHashCode(Item3));
        }

        /// <summary>
        /// eualuate this tuple values are equals to other
        /// </summary>
        /// <param name="obj">other to compare this</param>
        /// <returns>true when the values are same</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is STuple<T1, T2, T3>)) return false;
            return Equals((STuple<T1, T2, T3>)obj);
        }

        /// <summary>
        /// compare other tuple to this
        /// </summary>
        /// <param name="obj">other to compare this</param>
        /// <returns>comparision result (0: same)</returns>
        public int CompareTo(Object obj)
        {
            if (obj == null) return 1;
            return CompareTo((STuple<T1, T2, T3>)obj);
        }

        /// <summary>
        /// convert structure object values as string
        /// </summary>
        /// <returns>converted string object</returns>
        public override string ToString()
        {
            StringBuilder       sb = new StringBuilder();
            sb.Append('<').Append(Item1).Append(';').Append(Item2).Append(';').Append(Item3).Append('>');
            return sb.ToString();
        }

        /// <summary>
        /// evaluate two tuple values are equals
        /// </summary>
        /// <param name="x">acutually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are same with y tuple values</returns>
        public static bool operator ==(STuple<T1, T2, T3> x, STuple<T1, T2, T3> y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// evaluate two tuple values are different
        /// </summary>
        /// <param name="x">acutually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are different from y tuple values</returns>
        public static bool operator !=(STuple<T1, T2, T3> x, STuple<T1, T2, T3> y)
        {
            return !x.Equals(y);
        }

        /// <summary>
        /// evaluate two tuple values are compared to x less than y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are less than y tuple values</returns>
        public static bool operator <(STuple<T1, T2, T3> x, STuple<T1, T2, T3> y)
        {
            return x.CompareTo(y) < 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x less than or equal to y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are less than or equal to y tuple values</returns>
        public static bool operator <= (STuple<T1, T2, T3> x, STuple<T1, T2, T3> y)
        {
            return x.CompareTo(y) <= 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x greater than y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are braeger than y tuple values</returns>
        public static bool operator >(STuple<T1, T2, T3> x, STuple<T1, T2, T3> y)
        {
            return x.CompareTo(y) > 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x greater than or equal to y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are braeger than or equal to y tuple values</returns>
        public static bool operator >= (STuple<T1, T2, T3> x, STuple<T1, T2, T3> y)
        {
            return x.CompareTo(y) >= 0;
        }
    }
    //--------------------------------------------------

    //--------------------------------------------------
    /// <summary>
    /// Tuple structure that have four items, it can access eath item through Item1, Item2, Item3, and Item4
    /// </summary>
    /// <typeparam name="T1">type of item 1</typeparam>
    /// <typeparam name="T2">type of item 2</typeparam>
    /// <typeparam name="T3">type of item 3</typeparam>
    /// <typeparam name="T4">type of item 4</typeparam>
    [Serializable]
    public struct STuple<T1, T2, T3, T4> : IEquatable<STuple<T1, T2, T3, T4>>, IComparable<STuple<T1, T2, T3, T4>>, IComparable
    {
        /// <summary>
        /// Item 1
        /// </summary>
        public T1       Item1;

        /// <summary>
        /// Item 2
        /// </summary>
        public T2       Item2;

        /// <summary>
        /// Item 3
        /// </summary>
        public T3       Item3;

        /// <summary>
        /// Item 4
        /// </summary>
        public T4       Item4;

        /// <summary>
        /// construct from item values
        /// </summary>
        /// <param name="item1">item 1</param>
        /// <param name="item2">item 2</param>
        /// <param name="item3">item 3</param>
        /// <param name="item4">item 4</param>
        public STuple(T1 item1, T2 item2, T3 item3, T4 item4)
        {
            Item1       = item1;
            Item2       = item2;
            Item3       = item3;
            Item4       = item4;
        }

        /// <summary>
        /// unpack tuple values
        /// </summary>
        /// <param name="t1">item 1</param>
        /// <param name="t2">item 2</param>
        /// <param name="t3">item 3</param>
        /// <param name="t4">item 4</param>
        public void Unpack(out T1 t1, out T2 t2, out T3 t3, out T4 t4)
        {
            t1      = Item1;
            t2      = Item2;
            t3      = Item3;
            t4      = Item4;
        }

        /// <summary>
        /// evaluate tuple values are same
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>evaluation result</returns>
        public bool Equals(STuple<T1, T2, T3, T4> other)
        {
            return  EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                    EqualityComparer<T2>.Default.Equals(Item2, other.Item2) &&
                    EqualityComparer<T3>.Default.Equals(Item3, other.Item3) &&
                    EqualityComparer<T4>.Default.Equals(Item4, other.Item4);
        }

        /// <summary>
        /// compare tuple values to sort alignment order
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>evaluation result (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(STuple<T1, T2, T3, T4> other)
        {
            int     comparison;

            comparison  = Comparer<T1>.Default.Compare(Item1, other.Item1);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T2>.Default.Compare(Item2, other.Item2);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T3>.Default.Compare(Item3, other.Item3);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T4>.Default.Compare(Item4, other.Item4);
            return comparison;
        }

        /// <summary>
        /// calculate hash code
        /// </summary>
        /// <returns>conclusive hash code</returns>
        public override int GetHashCode()
        {
            return STuple.HashCodes(STuple.HashCodes(STuple.HashCodes(
                EqualityComparer<T1>.Default.GetHashCode(Item1),
                EqualityComparer<T2>.Default.GetHashCode(Item2)),
                EqualityComparer<T3>.Default.GetHashCode(Item3)),
                EqualityComparer<T4>.Default.GetHashCode(Item4));
        }

        /// <summary>
        /// evaluate tuple values are same
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>evaluation result</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is STuple<T1, T2, T3, T4>)) return false;
            return Equals((STuple<T1, T2, T3, T4>)obj);
        }

        /// <summary>
        /// compare tuple values to sort alignment order
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>evaluation result (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(Object obj)
        {
            if (obj == null) return 1;
            return CompareTo((STuple<T1, T2, T3, T4>)obj);
        }

        /// <summary>
        /// convert tuple values to string
        /// </summary>
        /// <returns>converted string</returns>
        public override string ToString()
        {
            StringBuilder       sb = new StringBuilder();
            sb.Append('<').Append(Item1).Append(';').Append(Item2).Append(';').Append(Item3).Append(';').Append(Item4).Append('>');
            return sb.ToString();
        }

        /// <summary>
        /// evaluate two tuple values are equals
        /// </summary>
        /// <param name="x">acutually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are same with y tuple values</returns>
        public static bool operator ==(STuple<T1, T2, T3, T4> x, STuple<T1, T2, T3, T4> y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// evaluate two tuple values are different
        /// </summary>
        /// <param name="x">acutually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are different from y tuple values</returns>
        public static bool operator !=(STuple<T1, T2, T3, T4> x, STuple<T1, T2, T3, T4> y)
        {
            return !x.Equals(y);
        }

        /// <summary>
        /// evaluate two tuple values are compared to x less than y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are less than y tuple values</returns>
        public static bool operator <(STuple<T1, T2, T3, T4> x, STuple<T1, T2, T3, T4> y)
        {
            return x.CompareTo(y) < 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x less than or equal to y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are less than or equal to y tuple values</returns>
        public static bool operator <= (STuple<T1, T2, T3, T4> x, STuple<T1, T2, T3, T4> y)
        {
            return x.CompareTo(y) <= 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x greater than y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are braeger than y tuple values</returns>
        public static bool operator >(STuple<T1, T2, T3, T4> x, STuple<T1, T2, T3, T4> y)
        {
            return x.CompareTo(y) > 0;
        }

        /// <summary>
        /// evaluate two tuple values are compared to x greater than or equal to y
        /// </summary>
        /// <param name="x">actually this argument (fored inlined)</param>
        /// <param name="y">a tuple to compare with x</param>
        /// <returns>x values are braeger than or equal to y tuple values</returns>
        public static bool operator >= (STuple<T1, T2, T3, T4> x, STuple<T1, T2, T3, T4> y)
        {
            return x.CompareTo(y) >= 0;
        }
    }

    /// <summary>
    /// Tuple structure that have five items, it can access eath item through Item1 ... Item5
    /// </summary>
    /// <typeparam name="T1">type of item 1</typeparam>
    /// <typeparam name="T2">type of item 2</typeparam>
    /// <typeparam name="T3">type of item 3</typeparam>
    /// <typeparam name="T4">type of item 4</typeparam>
    /// <typeparam name="T5">type of item 5</typeparam>
    [Serializable]
    public struct STuple<T1, T2, T3, T4, T5> : IEquatable<STuple<T1, T2, T3, T4, T5>>, IComparable<STuple<T1, T2, T3, T4, T5>>, IComparable
    {
        /// <summary>
        /// Item 1
        /// </summary>
        public T1       Item1;

        /// <summary>
        /// Item 2
        /// </summary>
        public T2       Item2;

        /// <summary>
        /// Item 3
        /// </summary>
        public T3       Item3;

        /// <summary>
        /// Item 4
        /// </summary>
        public T4       Item4;

        /// <summary>
        /// Item 5
        /// </summary>
        public T5       Item5;

        /// <summary>
        /// construct from item values
        /// </summary>
        /// <param name="item1">item 1</param>
        /// <param name="item2">item 2</param>
        /// <param name="item3">item 3</param>
        /// <param name="item4">item 4</param>
        /// <param name="item5">item 5</param>
        public STuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
        {
            Item1       = item1;
            Item2       = item2;
            Item3       = item3;
            Item4       = item4;
            Item5       = item5;
        }

        /// <summary>
        /// evaluate tuple values are same
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>evaluation result</returns>
        public bool Equals(STuple<T1, T2, T3, T4, T5> other)
        {
            return  EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                    EqualityComparer<T2>.Default.Equals(Item2, other.Item2) &&
                    EqualityComparer<T3>.Default.Equals(Item3, other.Item3) &&
                    EqualityComparer<T4>.Default.Equals(Item4, other.Item4) &&
                    EqualityComparer<T5>.Default.Equals(Item5, other.Item5);
        }

        /// <summary>
        /// compare tuple values to sort alignment order
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>evaluation result (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(STuple<T1, T2, T3, T4, T5> other)
        {
            int     comparison;

            comparison  = Comparer<T1>.Default.Compare(Item1, other.Item1);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T2>.Default.Compare(Item2, other.Item2);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T3>.Default.Compare(Item3, other.Item3);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T4>.Default.Compare(Item4, other.Item4);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T5>.Default.Compare(Item5, other.Item5);
            return comparison;
        }

        /// <summary>
        /// calculate hash code
        /// </summary>
        /// <returns>conclusive hash code</returns>
        public override int GetHashCode()
        {
            return STuple.HashCodes(STuple.HashCodes(STuple.HashCodes(STuple.HashCodes(EqualityComparer<T1>.Default.GetHashCode(Item1), EqualityComparer<T2>.Default.GetHashCode(Item2)), EqualityComparer<T3>.Default.GetHashCode(Item3)), EqualityComparer<T4>.Default.GetHashCode(Item4)), EqualityComparer<T5>.Default.GetHashCode(Item5));
        }

        /// <summary>
        /// evaluate tuple values are same
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>evaluation result</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is STuple<T1, T2, T3, T4, T5>)) return false;
            return Equals((STuple<T1, T2, T3, T4, T5>)obj);
        }

        /// <summary>
        /// compare tuple values to sort alignment order
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>evaluation result (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(Object obj)
        {
            if (obj == null) return 1;
            return CompareTo((STuple<T1, T2, T3, T4, T5>)obj);
        }
    }

    /// <summary>
    /// Tuple structure that have six items, it can access eath item through Item1 ... Item6
    /// </summary>
    /// <typeparam name="T1">type of item 1</typeparam>
    /// <typeparam name="T2">type of item 2</typeparam>
    /// <typeparam name="T3">type of item 3</typeparam>
    /// <typeparam name="T4">type of item 4</typeparam>
    /// <typeparam name="T5">type of item 5</typeparam>
    /// <typeparam name="T6">type of item 6</typeparam>
    [Serializable]
    public struct STuple<T1, T2, T3, T4, T5, T6> : IEquatable<STuple<T1, T2, T3, T4, T5, T6>>, IComparable<STuple<T1, T2, T3, T4, T5, T6>>, IComparable
    {
        /// <summary>
        /// Item 1
        /// </summary>
        public T1       Item1;

        /// <summary>
        /// Item 2
        /// </summary>
        public T2       Item2;

        /// <summary>
        /// Item 3
        /// </summary>
        public T3       Item3;

        /// <summary>
        /// Item 4
        /// </summary>
        public T4       Item4;

        /// <summary>
        /// Item 5
        /// </summary>
        public T5       Item5;

        /// <summary>
        /// Item 6
        /// </summary>
        public T6       Item6;

        /// <summary>
        /// construct from item values
        /// </summary>
        /// <param name="item1">item 1</param>
        /// <param name="item2">item 2</param>
        /// <param name="item3">item 3</param>
        /// <param name="item4">item 4</param>
        /// <param name="item5">item 5</param>
        /// <param name="item6">item 6</param>
        public STuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6)
        {
            Item1       = item1;
            Item2       = item2;
            Item3       = item3;
            Item4       = item4;
            Item5       = item5;
            Item6       = item6;
        }

        /// <summary>
        /// evaluate tuple values are same
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>evaluation result</returns>
        public bool Equals(STuple<T1, T2, T3, T4, T5, T6> other)
        {
            return  EqualityComparer<T1>.Default.Equals(Item1, other.Item1) &&
                    EqualityComparer<T2>.Default.Equals(Item2, other.Item2) &&
                    EqualityComparer<T3>.Default.Equals(Item3, other.Item3) &&
                    EqualityComparer<T4>.Default.Equals(Item4, other.Item4) &&
                    EqualityComparer<T5>.Default.Equals(Item5, other.Item5) &&
                    EqualityComparer<T6>.Default.Equals(Item6, other.Item6);
        }

        /// <summary>
        /// compare tuple values to sort alignment order
        /// </summary>
        /// <param name="other">tuple to compare with this</param>
        /// <returns>evaluation result (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(STuple<T1, T2, T3, T4, T5, T6> other)
        {
            int     comparison;

            comparison  = Comparer<T1>.Default.Compare(Item1, other.Item1);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T2>.Default.Compare(Item2, other.Item2);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T3>.Default.Compare(Item3, other.Item3);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T4>.Default.Compare(Item4, other.Item4);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T5>.Default.Compare(Item5, other.Item5);
            if (0 != comparison) return comparison;

            comparison  = Comparer<T6>.Default.Compare(Item6, other.Item6);
            return comparison;
        }

        /// <summary>
        /// calculate hash code
        /// </summary>
        /// <returns>conclusive hash code</returns>
        public override int GetHashCode()
        {
            return STuple.HashCodes(STuple.HashCodes(STuple.HashCodes(STuple.HashCodes(STuple.HashCodes(EqualityComparer<T1>.Default.GetHashCode(Item1), EqualityComparer<T2>.Default.GetHashCode(Item2)), EqualityComparer<T3>.Default.GetHashCode(Item3)), EqualityComparer<T4>.Default.GetHashCode(Item4)), EqualityComparer<T5>.Default.GetHashCode(Item5)), EqualityComparer<T6>.Default.GetHashCode(Item6));
        }

        /// <summary>
        /// evaluate tuple values are same
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>evaluation result</returns>
        public override bool Equals(Object obj)
        {
            if (obj == null || !(obj is STuple<T1, T2, T3, T4, T5, T6>)) return false;
            return Equals((STuple<T1, T2, T3, T4, T5, T6>)obj);
        }

        /// <summary>
        /// compare tuple values to sort alignment order
        /// </summary>
        /// <param name="obj">object to compare with this</param>
        /// <returns>evaluation result (0: same, -1: this is ahead, 1: other ahead)</returns>
        public int CompareTo(Object obj)
        {
            if (obj == null) return 1;
            return CompareTo((STuple<T1, T2, T3, T4, T5, T6>)obj);
        }
    }
}
