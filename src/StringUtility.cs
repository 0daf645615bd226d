/*
 * Parsing helpers that work on a character range of a string, from iBegin up to but not including
 * iEnd, so callers read tokens and numbers in place without first cutting substrings. The scanning
 * methods return an index, most of them iEnd when nothing is found, and the tokenizers report
 * where the next token starts through a ref parameter. The number readers stop at or misread
 * unexpected characters instead of throwing. RemoveSpaceChar and RemoveComments both clear and
 * reuse the static CoreGlobal.s_strBuilder, so its contents last only until the next such call.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class StringUtility
{
    // 是否为Space字符
    public static bool IsSpaceChar(char c)
    {
        // Only space, tab, CR and LF count; other whitespace such as form feed does not.
        if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
            return true;
        return false;
    }

    
    // 查找下一行的起点
    public static int FindLinePos(string p, int iBegin, int iEnd)
    {
        // Returns the index just after the first line break, taking CR LF as one break: for
        // "ab\r\ncd" from 0 the result is 4. An empty range gives -1, and a range without a break
        // gives iEnd.
        if (iBegin >= iEnd)
            return -1;

        for (int i = iBegin; i < iEnd; i++)
        {
            if (p[i] == '\r' || p[i] == '\n')
            {
                if (p[i] == '\r' && (i + 1) < iEnd && p[i + 1] == '\n')
                    return i + 2;
                else
                    return i + 1;
            }
        }       
        return iEnd;
    }

    public static string RemoveSpaceChar(string str)
    {
        // Only spaces and tabs are dropped, so line breaks stay. Length is reset before Capacity
        // is set so the capacity never falls below the builder's content.
        if (string.IsNullOrEmpty(str)) return string.Empty;
        CoreGlobal.s_strBuilder.Length = 0;
        CoreGlobal.s_strBuilder.Capacity = str.Length;
        for (int i = 0; i < str.Length; ++i)
        {
            if (str[i] != ' ' && str[i] != '\t')
                CoreGlobal.s_strBuilder.Append(str[i]);
        }
        return CoreGlobal.s_strBuilder.ToString();
    }

    // 得到字串
    public static string Substring(string p, int iBegin, int iEnd, char charTag, ref int iNextPos)
    {
        // The token ends at charTag, a space or iEnd. If a space ended it, the scan goes on
        // to the next charTag to set iNextPos, and iNextPos is left untouched when no charTag
        // follows. For   "ab" , c with ',' the result is ab and iNextPos is 8.
        int iPos1 = SkipSpaceChar(p, iBegin, iEnd);
        int iPos2 = iEnd;
        for (int i = iPos1; i < iEnd; i++)
        {
            if (p[i] == charTag || IsSpaceChar(p[i]))
            {
                iPos2 = i;
                break;
            }
        }
        if (iPos2 == iEnd || p[iPos2] != charTag)
        {
            for (int i = iPos2; i < iEnd; i++)
            {
                if (p[i] == charTag)
                {
                    iNextPos = i + 1;
                    break;
                }
            }
        }
        else
        {
            iNextPos = iPos2 + 1;
        }

        if (iPos2 == iPos1)
            return string.Empty;

        // Enclosing double quotes are stripped only when the token both starts and ends with one;
        // a space inside quotes still ends the token here, which SubstringSafe avoids.
        if (p[iPos1] == '"')
        {
            if (p[iPos2 - 1] == '"')
                return p.Substring(iPos1 + 1, iPos2 - iPos1 - 2);
        }

        return p.Substring(iPos1, iPos2 - iPos1);
    }


    public static string Substring(string p, int iBegin, int iEnd)
    {
        // Trims space characters from both ends, then strips a pair of enclosing double quotes, so
        // "ab"   yields ab; the whole range is one token.
        int iPos1 = SkipSpaceChar(p, iBegin, iEnd);
        int iPos2 = iEnd;
        for (int i = iEnd; i > iPos1; i--)
        {
            if (!IsSpaceChar(p[i - 1]))
            {
                iPos2 = i;
                break;
            }
        }

        if (iPos2 == iPos1)
            return string.Empty;

        if (p[iPos1] == '"')
        {
            if (p[iPos2 - 1] == '"')
                return p.Substring(iPos1 + 1, iPos2 - iPos1 - 2);
        }

        return p.Substring(iPos1, iPos2 - iPos1);
    }

    // 跳过空格
    public static int SkipSpaceChar(string p, int iBegin, int iEnd)
    {
        // A negative iBegin returns -1 without scanning; a range of only space characters returns
        // iEnd, meaning nothing is left to read.
        if (iBegin < 0)
            return -1;

        for (int i = iBegin; i < iEnd; i++)
        {
            if (!IsSpaceChar(p[i]))
                return i;
        }
        return iEnd;
    }


    // 查找特定字符位置
    public static int FindCharPos(string p, int iBegin, int iEnd, char find)
    {
        // Returns iEnd, not -1, when the character is absent, so callers compare the result with
        // iEnd.
        for (int i = iBegin; i < iEnd; i++)
        {
            if (p[i] == find)
                return i;
        }
        return iEnd;
    }

    // 查找可以断开的字符
    public static int FindSpaceChar(string p, int iBegin, int iEnd)
    {
        for (int i = iBegin; i < iEnd; i++)
        {
            if (IsSpaceChar(p[i]))
                return i;
        }
        return iEnd;
    }


    // 转换到bool
    public static bool ToBool(string p, int iBegin, int iEnd)
    {
        // Only the word true in any letter case, after leading spaces and ending exactly at iEnd,
        // gives true: " true" is true, while "true ", "1" and "yes" are false.
        int ipos = SkipSpaceChar(p, iBegin, iEnd);
        if (ipos + 4 == iEnd)
        {
            if ((p[ipos] == 't' || p[ipos] == 'T') &&
                (p[ipos + 1] == 'r' || p[ipos + 1] == 'R') &&
                (p[ipos + 2] == 'u' || p[ipos + 2] == 'U') &&
                (p[ipos + 3] == 'e' || p[ipos + 3] == 'E'))
            {
                return true;
            }
        }
        return false;
    }


    // 转换到uint, 只支持16进制
    public static uint ToUInt(string p, int iBegin, int iEnd)
    {
        uint result = 0;

        // Reads hexadecimal only, with an optional 0x or 0X prefix, so "10" gives 16 and "0xff"
        // gives 255; reading stops at the first character that is not a hex digit.
        int ipos = SkipSpaceChar(p, iBegin, iEnd);
        if (ipos + 1 < iEnd && p[ipos] == '0' && ((p[ipos + 1] == 'x') || (p[ipos + 1] == 'X')))
        {
            // 跳过0x前缀
            ipos += 2;
        }
        for (int i = ipos; i < iEnd; i++)
        {
            if (p[i] >= '0' && p[i] <= '9')
                result = result * 16 +
                         Convert.ToUInt32(p[i]) - Convert.ToUInt32('0');
            else if (p[i] >= 'a' && p[i] <= 'f')
                result = result * 16 +
                         Convert.ToUInt32(p[i]) - Convert.ToUInt32('a') + 10;
            else if (p[i] >= 'A' && p[i] <= 'F')
                result = result * 16 +
                         Convert.ToUInt32(p[i]) - Convert.ToUInt32('A') + 10;
            else
            {
                if (IsSpaceChar(p[i]))
                    break;
                else
                    break;
            }
        }
        return result;
    }



    /// <summary>
    /// 将字符串根据浅谈char分隔开，并返回那些位置
    /// </summary>
    public static System.Collections.Generic.List<int> Split(string p, int iBegin, int iEnd, char CharTag)
    {
        // Returns the index of every charTag in the range, then iEnd as a closing mark unless iEnd
        // lands on a charTag inside the string. For "1,2,3" the result is 1, 3, 5; callers read
        // each field from one mark + 1 to the next, so the text before the first tag is never
        // read.
        System.Collections.Generic.List<int> Result = new System.Collections.Generic.List<int>();
        for (int i = iBegin; i < iEnd; ++i)
        {
            if (p[i] == CharTag)
            {
                Result.Add(i);
            }
        }
        if (iEnd == p.Length || p[iEnd] != CharTag)
        {
            Result.Add(iEnd);
        }
        return Result;
    }

    /// <summary>
    /// 将字符串转化为Vector3
    /// </summary>
    public static UnityEngine.Vector3 ToVector3(string str, int iPosIndex, int Length)
    {
        // Needs exactly three commas before Length: "p,1,2,3" gives (1, 2, 3), while "1,2,3" gives
        // the zero vector. The scan starts at index 0.
        System.Collections.Generic.List<int> splitStrPos = Split(str, 0, Length, ',');
        if (3 == splitStrPos.Count - 1)
        {
            float x = ToFloat(str, splitStrPos[0] + 1, splitStrPos[1]);
            float y = ToFloat(str, splitStrPos[1] + 1, splitStrPos[2]);
            float z = ToFloat(str, splitStrPos[2] + 1, splitStrPos[3]);
            return new UnityEngine.Vector3(x, y, z);
        }
        else
        {
            return new UnityEngine.Vector3(0,0,0);
        }
    }

    /// <summary>
    /// 将字符串转化为Vector2
    /// </summary>
    public static UnityEngine.Vector2 ToVector2(string str, int iPosIndex, int Length)
    {
        // Same layout with two commas: ",4,5" gives (4, 5).
        System.Collections.Generic.List<int> splitStrPos = Split(str, 0, Length, ',');
        if (2 == splitStrPos.Count - 1)
        {
            float x = ToFloat(str, splitStrPos[0] + 1, splitStrPos[1]);
            float y = ToFloat(str, splitStrPos[1] + 1, splitStrPos[2]);
            return new UnityEngine.Vector2(x, y);
        }
        else
        {
            return new UnityEngine.Vector2(0, 0);
        }
    }
    // 转换到int
    public static int ToInt(string p, int iBegin, int iEnd)
    {
        // Accepts leading spaces and one minus sign, then decimal digits up to the first other
        // character: " -12ab" gives -12, while "+5" stops at once and gives 0.
        int result = 0;
        int iPos = SkipSpaceChar(p, iBegin, iEnd);
        bool isNegative = false;
        if (iPos < iEnd && p[iPos] == '-')
        {
            isNegative = true;
            iPos = iPos + 1;
        }

        for (int i = iPos; i < iEnd; i++)
        {
            if (p[i] >= '0' && p[i] <= '9')
                result = result * 10 + Convert.ToInt32(p[i]) - Convert.ToInt32('0');
            else
            {
                if (IsSpaceChar(p[i]))
                    break;
                else
                    break;
            }
        }

        if (isNegative)
        {
            return -result;
        }
        return result;
    }


    // 浮点数
    public static float ToFloat(string p, int iBegin, int iEnd)
    {
        // Every character after the optional minus, except '.', is taken as a digit by its
        // distance from '0', so the range must hold only digits and at most one point. The point
        // records how many characters follow it, and the result is divided by ten that many times:
        // "-2.25" reads 225, becomes 2.25 and returns -2.25.
        int floatpoint = 0;

        int iPos = SkipSpaceChar(p, iBegin, iEnd);
        bool isNegative = false;
        if (iPos < iEnd && p[iPos] == '-')
        {
            isNegative = true;
            iPos = iPos + 1;
        }

        double result = 0;
        for (int i = iPos; i < iEnd; i++)
        {
            if (p[i] == '.')
            {
                floatpoint = iEnd - i - 1;
            }
            else
            {
                result = result * 10 + (p[i] - '0');
            }
        }

        while (floatpoint > 0)
        {
            result /= 10;
            floatpoint--;
        }

        return isNegative ? (float)(-result) : (float)result;
    }

    // 得到字串
    public static string SubstringSafe(string p, int iBegin, int iEnd, char charTag, ref int iNextPos)
    {
        // Works like the first Substring, except that charTag and spaces inside single or double
        // quotes do not end the token. iQuoteMark uses bit 0 for an open double quote and bit 1
        // for an open single quote, and each quote toggles its bit. For "a b",c with ',', the
        // token ends at index 5, iNextPos becomes 6 and the result is a b.
        int iPos1 = SkipSpaceChar(p, iBegin, iEnd);
        int iPos2 = iEnd;
        // 一个"   一个'
        int iQuoteMark = 0;

        for (int i = iPos1; i < iEnd; i++)
        {
            if (p[i] == '"')
            {
                if ((iQuoteMark & 0x00000001) == 0)
                    iQuoteMark++;
                else
                    iQuoteMark--;
            }
            else if (p[i] == '\'')
            {
                if ((iQuoteMark & 0x00000002) == 0)
                    iQuoteMark += 2;
                else
                    iQuoteMark -= 2;
            }
            else if (iQuoteMark == 0)
            {
                if (p[i] == charTag || IsSpaceChar(p[i]))
                {
                    iPos2 = i;
                    break;
                }
            }
        }
        if (iPos2 == iEnd || p[iPos2] != charTag)
        {
            // The search for the next charTag restarts quote tracking, so a charTag inside later
            // quotes is not taken as the next position.
            iQuoteMark = 0;
            for (int i = iPos2; i < iEnd; i++)
            {
                if (p[i] == '"')
                {
                    if ((iQuoteMark & 0x00000001) == 0)
                        iQuoteMark++;
                    else
                        iQuoteMark--;

                }
                else if (p[i] == '\'')
                {
                    if ((iQuoteMark & 0x00000002) == 0)
                        iQuoteMark += 2;
                    else
                        iQuoteMark -= 2;
                }
                else if (iQuoteMark == 0)
                {
                    if (p[i] == charTag)
                    {
                        iNextPos = i + 1;
                        break;
                    }
                }
            }
        }
        else
        {
            iNextPos = iPos2 + 1;
        }

        if (iPos2 == iPos1)
            return string.Empty;

        if (p[iPos1] == '"')
        {
            if (p[iPos2 - 1] == '"')
                return p.Substring(iPos1 + 1, iPos2 - iPos1 - 2);
        }

        return p.Substring(iPos1, iPos2 - iPos1);
    }

    // 去除注释
    public static string RemoveComments(string strSource)
    {
        // 有引号的地方不能删
        if (strSource == null || strSource == string.Empty)
            return strSource;

        StringBuilder pDest = CoreGlobal.s_strBuilder;
        pDest.Length = 0;

        int iCopyStart = 0;

        bool bLineComment = false;
        bool bBlockComment = false;
        int iQuoteMark = 0;
        for (int i = 0; i < strSource.Length; ++i)
        {
            if (bBlockComment)
            {
                if (strSource[i] == '*')
                {
                    if ((i + 1) < strSource.Length && strSource[i + 1] == '/')
                    {
                        ++i;
                        {
                            bBlockComment = false;
                            iCopyStart = i + 1;
                        }
                    }
                }
                continue;
            }
            else if (bLineComment)
            {
                // CR LF is consumed as one break, so copying resumes after both characters.
                if ((strSource[i] == '\r') || (strSource[i] == '\n'))
                {
                    // 把这一行的\n删了
                    if (i + 1 < strSource.Length)
                    {
                        if (strSource[i] == '\r' && strSource[i + 1] == '\n')
                            ++i;
                    }
                    iCopyStart = i + 1;
                    bLineComment = false;
                }
                continue;
            }
            // 若遇到单双引号，不去除注释
            if (strSource[i] == '"')
            {
                if ((iQuoteMark & 0x00000001) == 0)
                    iQuoteMark++;
                else
                    iQuoteMark--;
                continue;
            }
            else if (strSource[i] == '\'')
            {
                if ((iQuoteMark & 0x00000002) == 0)
                    iQuoteMark += 2;
                else
                    iQuoteMark -= 2;
                continue;
            }
            else if (iQuoteMark == 0)
            {
                if (strSource[i] == '/')
                {
                    if ((i + 1) < strSource.Length
                        && (strSource[i + 1] == '/' || strSource[i + 1] == '*'))
                    {
                        if (i > iCopyStart)
                        {
                            // 这一段拷贝到目标
                            pDest.EnsureCapacity(strSource.Length);
                            pDest.Append(strSource.Substring(iCopyStart, i - iCopyStart));
                            ++iCopyStart;
                        }

                        ++i;
                        if (strSource[i] == '/')
                        {
                            // 这是尊行注释
                            bLineComment = true;
                        }
                        else
                        {
                            // 这是一段段注释
                            bBlockComment = true;
                        }
                    }
                }
            }
        }

        // 如果没有发现注释则是返回原来的字符串
        if (iCopyStart == 0 && !bLineComment)
            return strSource;

        // The tail is copied only when the text does not end inside a comment; an open comment
        // swallows the rest.
        if (!bLineComment && !bBlockComment && iCopyStart <= strSource.Length)
        {
            pDest.Append(strSource.Substring(iCopyStart, strSource.Length - iCopyStart));
        }

        return pDest.ToString();
    }

    // 把一个字符串转为某类型序列化字符串
    public static object Format(string str, Type type)
    {
        // Null type or string returns the text, and null or empty text otherwise returns null.
        // Enums parse by name ignoring case, while uint, int, float, bool and Vector2 use the
        // readers above, so uint is hex and Vector2 needs a leading field. Arrays split on ';' and
        // convert each part with Convert.ChangeType, so a uint[] element is read as decimal,
        // unlike a single uint. Other types, Vector3 included, give null.
        if (type == null || type == typeof(string))
        {
            return str;
        }
        if (string.IsNullOrEmpty(str) || str.Length == 0)
        {
            return null;
        }

        if (type.IsEnum)
        {
            return Enum.Parse(type, str, true);
        }

        if (type == typeof(uint))
        {
            return StringUtility.ToUInt(str, 0, str.Length);
        }
        else if (type == typeof(int))
        {
            return StringUtility.ToInt(str, 0, str.Length);
        }
        else if (type == typeof(float))
        {
            return StringUtility.ToFloat(str, 0, str.Length);
        }
        else if (type == typeof(bool))
        {
            return StringUtility.ToBool(str, 0, str.Length);
        }
        else if (type == typeof(UnityEngine.Vector2))
        {
            return StringUtility.ToVector2(str, 0, str.Length);
        }

        if (type.IsArray)
        {
            Type itemType = type.GetElementType();
            string[] strList = str.Split(';');
            Array arr = Array.CreateInstance(itemType, strList.Length);
            for (int i = 0, iCnt = strList.Length; i < iCnt; ++i)
            {
                arr.SetValue(Convert.ChangeType(strList[i], itemType), i);
            }
            return arr;
        }
        return null;
    }
}
