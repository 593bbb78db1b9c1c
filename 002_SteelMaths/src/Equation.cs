/*
 * Turns equation text into a normalised form and then into tokens, for the parsers that derive
 * from the nested Parser class. CleanEquation collapses whitespace and then marks each sign that
 * starts the text or follows an operator or '(' with a leading 'u', so '-' and 'u-' reach the
 * lexer as different tokens. AreEquivalent compares two texts after that same cleaning. The Lexer
 * cleans its input once and hands out tokens from the front of its string, either peeking at them
 * or removing them, while a derived parser drives it until the string is empty. DebugReflection
 * exposes the expression operators of GeneralEquation by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace SteelMaths
{
	/// <summary>
	/// Derived classes map a GameTime to a single float; GeneralEquation does so by evaluating an
	/// expression tree parsed from text.
	/// </summary>
	public abstract class Equation
	{
		protected Equation()
		{}

		public abstract float ComputePos (GameTime t);
		
		/// <summary>
		/// Inserts 'u' before each unary '+' or '-': any sign in the leading run of signs and
		/// spaces, and any sign whose previous non-space character is one of + - * / % ^ (.
		/// Example: "-2*-t" becomes "u-2*u-t", while "2 - 3" is unchanged because that '-' follows
		/// '2'.
		/// </summary>
		private static String ReplaceUniAmbiguous(String str)
		{
			int i = 0;
			if (str.Length == 0) return str;

			while (i < str.Length && (str[i] == '+' || str[i] == '-' || str[i] == ' '))
			{
				if (str[i] != ' ')
				{
					// The insert shifts the rest of the string right, so i is advanced once here
					// and once below to step past both the 'u' and the sign.
					str = str.Insert (i, "u");
					i++;
				}
				
				i++;
			}
			
			// prec holds the last non-space character as a one-character string, so spaces do not
			// hide an operator: "2* -t" becomes "2* u-t".
			String prec = " ";
			while (i < str.Length)
			{
				if (str[i] != ' ')
				{
					// A sign right after another sign is also unary: "2--3" becomes "2-u-3", which
					// parses as 2 - (-3).
					if ("+-*/%^(".Contains(prec) && (str[i] == '+' || str[i] == '-'))
					{
						str = str.Insert (i, "u");
						i++;
					}
					// After an insert, str[i] is the sign again, so prec records the sign and not
					// the 'u'.
					prec = str[i].ToString();
				}
				
				++i;
			}
			
			return str;
		}
		
		private static bool IsSpace(char c)
		{
			return c == ' ' || c == '\t';
		}
		
		/// <summary>
		/// Trims the ends, then collapses each inner run of spaces and tabs to a single space.
		/// String.Replace rewrites every identical run in the string, not only the one at i. For
		/// example, "2  +  t" becomes "2 + t" on the first run found, and the loop continues over
		/// the shorter string.
		/// </summary>
		private static String CleanWhiteSpaces(String str)
		{
			str = str.Trim ();
			
			int spaceBegin = 0;
			for (int i = 0; i < str.Length; ++i)
			{
				if (IsSpace(str[i]))
				{
					spaceBegin = i;
					int j = spaceBegin;
					while (j < str.Length && IsSpace(str[j])) {
						j++;
					}
					
					str = str.Replace (str.Substring(spaceBegin, j-spaceBegin), " ");
				}
			}
			
			return str;
		}
		
		/// <summary>
		/// The cleaned text keeps single spaces and gains 'u' markers, so it is the lexer's input
		/// and not a display form.
		/// </summary>
		public static String CleanEquation(String str)
		{
			str = CleanWhiteSpaces(str);
			return ReplaceUniAmbiguous(str);
		}

		/// <summary>
		/// Texts equal as written return true at once. Otherwise only whitespace runs and sign
		/// marking are normalised, so "2 +  t" matches "2 + t", but "2+t" does not, because single
		/// spaces survive cleaning.
		/// </summary>
		public static bool AreEquivalent(String e1, String e2)
		{
			if (e1 == e2)
				return true;
			
			e1 = CleanEquation (e1);
			e2 = CleanEquation (e2);
			
			return e1 == e2;
		}

		/// <summary>
		/// Holds the token types, the token class and the lexer shared by concrete parsers; it
		/// builds no expressions itself.
		/// </summary>
		protected abstract class Parser 
		{
			protected Parser()
			{
			}

			protected enum TokenType
			{
				/// <summary>
				/// UNIPLUS and UNIMINUS come from the "u+" and "u-" markers. NULL_TOKEN signals the
				/// end of input. ERROR marks text that no rule matches and also serves as the
				/// not-found value inside DicoRule. SPACE tokens are produced and dropped inside
				/// GetToken.
				/// </summary>
				PLUS, MINUS, MUL, DIV, MOD, POW, COS, SIN, TAN, UNIPLUS, UNIMINUS, NUMBER, TIME, LPARENS, RPARENS, SPACE, NULL_TOKEN, ERROR
			}

			protected class Token : IPrintable
			{
				protected TokenType type_;
				public TokenType type { get { return type_; } }
				
				protected float value_;
				public float value { get { return value_; } }
				
				public Token (TokenType type) : this(type, 0)
				{
				}
				
				public Token (TokenType type, float value)
				{
					type_ = type;
					value_ = value;
				}
				
				public void Print ( )
				{
				    Console.WriteLine("{0}({1})", type_, value_);
				}

				/// <summary>
				/// Compares type and value for every token type, unlike == below.
				/// </summary>
				public bool Equals (Token y) 
				{
				    if (y == null)
				        return false;
				
				    return type_ == y.type_ && value_ == y.value_;
				}

				public static bool operator ==(Token x, Token y)
				{
				    if ((object)x == null && (object)y == null)
				        return true;
				
				    if ((object)x == null || (object)y == null)
				        return false;
				
				    // The value is compared only for NUMBER tokens; every other token in this file
				    // is built with value 0.
				    return x.type_ == y.type_ && (x.type_ != TokenType.NUMBER || x.value_ == y.value_);
				}

				public static bool operator !=(Token x, Token y)
				{
				    return !(x == y);
				}
				
				/// <summary>
				/// Uses object reference equality, so Equals(object) can disagree with == and with
				/// Equals(Token); GetHashCode follows the same reference identity.
				/// </summary>
				public override bool Equals (object o)
				{
					return base.Equals (o);
				}
				
				public override int GetHashCode ()
				{
					return base.GetHashCode ();
				}
			}

			/// <summary>
			/// Consumes its cleaned string from the front, and every removed token shortens str_.
			/// The parser relies on GetToken(false) leaving the string as it was, apart from
			/// leading spaces.
			/// </summary>
			protected class Lexer 
			{
				protected String str_;
				/// <summary>
				/// Keys are 1, 2 or 3 characters long, matching the three DicoRule calls in
				/// GetToken.
				/// </summary>
				protected Dictionary <String, TokenType> tokensDictionnary_;

				public Lexer(String str)
				{
					str_ = Equation.CleanEquation (str);
					tokensDictionnary_ = new Dictionary<String, TokenType> ();
					tokensDictionnary_.Add ("+", TokenType.PLUS);
					tokensDictionnary_.Add ("-", TokenType.MINUS);
					tokensDictionnary_.Add ("*", TokenType.MUL);
					tokensDictionnary_.Add ("/", TokenType.DIV);
					tokensDictionnary_.Add ("%", TokenType.MOD);
					tokensDictionnary_.Add ("^", TokenType.POW);
					tokensDictionnary_.Add ("u+", TokenType.UNIPLUS);
					tokensDictionnary_.Add ("u-", TokenType.UNIMINUS);
					tokensDictionnary_.Add ("sin", TokenType.SIN);
					tokensDictionnary_.Add ("cos", TokenType.COS);
					tokensDictionnary_.Add ("tan", TokenType.TAN);
					tokensDictionnary_.Add ("(", TokenType.LPARENS);
					tokensDictionnary_.Add (")", TokenType.RPARENS);
					tokensDictionnary_.Add ("t", TokenType.TIME);
				}
				
				private bool IsDigit(char c)
				{
					return (c >= '0' && c <= '9');
				}
				
				/// <summary>
				/// Accepts digits with at most one dot anywhere, so "5.", ".5" and "5" pass, while
				/// "." and "1.2.3" fail.
				/// </summary>
				private bool IsNumber(String s)
				{
					bool dotFound = false;
					if (s.Length == 0 || s == ".")
						return false;
					
					for (int i = 0; i < s.Length; ++i)
					{
						if (!IsDigit (s[i]))
						{
							if (s[i] == '.') {
								if (dotFound)
									return false;
								
								dotFound = true;
							}
							else
								return false;
						}
					}
					
					return true;
				}

				private bool IsAlpha(char c)
				{
					return ('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z');
				}
				
				private bool IsSpace(char c)
				{
					return c == ' ' || c == '\t';
				}
				
				/// <summary>
				/// Always removes the space it finds, whatever the caller's erasing flag, which is
				/// why a peek can still shorten str_.
				/// </summary>
				private Token SpaceRule ( )
				{
					if (str_.Length == 0 || !IsSpace (str_ [0]))
						return null;
					
					return CreateToken (TokenType.SPACE, true);
					
				}

				private Token NumberRule (bool createToken) 
				{
					int pos = 0;
					// Takes the longest run of digits and dots; more than one dot, or a dot alone,
					// makes the run an ERROR token instead of being split.
					while (pos < str_.Length && (IsDigit (str_[pos]) || str_[pos] == '.'))
						pos++;

					if (pos != 0)
					{
						// Conversion uses the en-US culture, so '.' is the decimal separator on
						// any machine; "3.5*t" yields NUMBER 3.5 with length 3. An ERROR token
						// removes nothing from str_.
						if (IsNumber (str_.Substring (0, pos)))
						    return CreateToken(TokenType.NUMBER, Convert.ToSingle(str_.Substring(0, pos), new CultureInfo ("en-US")), pos, createToken);
						else
							return new Token (TokenType.ERROR);
					}

					return null;
				}
				
				/// <summary>
				/// Looks up exactly the first length characters, or returns null if the string is
				/// shorter. Because ERROR is the not-found value, an entry mapping to ERROR would
				/// count as absent.
				/// </summary>
				private Token DicoRule (int length, bool createToken)
				{
					if (str_.Length < length)
						return null;
					
					String cut = str_.Substring (0, length);
					
					TokenType t = TokenType.ERROR;
					if (tokensDictionnary_.ContainsKey(cut))
						tokensDictionnary_.TryGetValue (cut, out t);
					
					if (t != TokenType.ERROR)
						return CreateToken(t, 0, length, createToken);
					
					return null;
				}
				
				private Token CreateToken (TokenType type, bool createToken)
				{
				    return CreateToken (type, 0, 1, createToken);
				}
				
				/// <summary>
				/// Text is removed only here, and only when createToken is true; the token is
				/// returned either way, which gives GetToken its peek mode.
				/// </summary>
				private Token CreateToken ( TokenType type, float value, int length, bool createToken )
				{
				    if(createToken) str_ = str_.Remove(0, length);
				    return new Token (type, value);
				}

				/// <summary>
				/// Rules run in a fixed order: leading spaces are dropped, then a number is tried,
				/// then dictionary keys longest first. For "u-3", the 3-character lookup fails and
				/// the 2-character one yields UNIMINUS. Unmatched text gives ERROR without
				/// consuming anything, so repeated peeks see the same error.
				/// </summary>
				public Token GetToken (bool IsErasing)
				{
				    Token t = null;
				
				    // NULL_TOKEN matches no parser rule, so it ends the operator loops and makes
				    // UniRule fail.
				    if(str_.Length == 0)
				        return new Token(TokenType.NULL_TOKEN);
				    
				    while ((t = SpaceRule()) != null);
				
				    if((t = NumberRule(IsErasing)) != null) return t;
				    if((t = DicoRule(3, IsErasing)) != null) return t;
				    if((t = DicoRule(2, IsErasing)) != null) return t;
				    if((t = DicoRule(1, IsErasing)) != null) return t;
				
				    return new Token(TokenType.ERROR);
				}

				public bool IsFinished ( )
				{
				    return str_ == "";
				}
			}
		}

		/// <summary>
		/// Uses reflection to reach GeneralEquation's nested Expression type, whose nesting is
		/// non-public, and binds its static operator methods to the matching delegate types. Each
		/// key joins an arity prefix with a method name, for example "BinPow" for Pow and "UniSub"
		/// for negation.
		/// </summary>
		public class DebugReflection
		{
			public static Dictionary <String, System.Delegate> GetExprDelegates ()
			{
				Type exprT = typeof (GeneralEquation).GetNestedType("Expression", 
					BindingFlags.NonPublic | BindingFlags.Public);
				Type binOp = exprT.GetNestedType("BinOperatorDelegate",
					BindingFlags.NonPublic | BindingFlags.Public);
				Type uniOp = exprT.GetNestedType("UniOperatorDelegate",
					BindingFlags.NonPublic | BindingFlags.Public);
				
				Dictionary <String, System.Delegate> dico = new Dictionary<string, System.Delegate>();
				
				dico.Add("BinAdd", System.Delegate.CreateDelegate(binOp, exprT.GetMethod("Add")));
				dico.Add("BinSub", System.Delegate.CreateDelegate(binOp, exprT.GetMethod("Sub")));
				dico.Add("BinMul", System.Delegate.CreateDelegate(binOp, exprT.GetMethod("Mul")));
				dico.Add("BinDiv", System.Delegate.CreateDelegate(binOp, exprT.GetMethod("Div")));
				dico.Add("BinMod", System.Delegate.CreateDelegate(binOp, exprT.GetMethod("Mod")));
				dico.Add("BinPow", System.Delegate.CreateDelegate(binOp, exprT.GetMethod ("Pow")));
				
				dico.Add("UniSin", System.Delegate.CreateDelegate (uniOp, exprT.GetMethod ("Sin")));
				dico.Add("UniCos", System.Delegate.CreateDelegate (uniOp, exprT.GetMethod ("Cos")));
				dico.Add("UniTan", System.Delegate.CreateDelegate (uniOp, exprT.GetMethod ("Tan")));
				dico.Add("UniAdd", System.Delegate.CreateDelegate (uniOp, exprT.GetMethod ("UniAdd")));
				dico.Add("UniSub", System.Delegate.CreateDelegate (uniOp, exprT.GetMethod ("UniSub")));
				
				return dico;
			}
			#region InnerDebug
			/// <summary>
			/// Returns the Description attribute text of an enum member if it has one, else the
			/// member name.
			/// </summary>
			public static string stringValueOf(System.Enum value) {
			    FieldInfo fi = value.GetType().GetField(value.ToString());
			    DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
			 
			    if (attributes.Length > 0)
			        return attributes[0].Description;
			    else
			        return value.ToString();
			}
			
			/// <summary>
			/// Reverses stringValueOf: returns the first member whose description, or name when it
			/// has none, equals value exactly, and throws ArgumentException when nothing matches.
			/// </summary>
			public static object enumValueOf(string value, Type enumType) {
			    foreach (string name in Enum.GetNames(enumType)) {
			        if (stringValueOf((Enum)Enum.Parse(enumType, name)).Equals(value))
			            return Enum.Parse(enumType, name);
			    }
			
			    throw new System.ArgumentException("The string is not a description or value of the specified enum.");
			}
			#endregion
			
		}
		
		/// <summary>
		/// Implemented by Token, whose Print writes the type and value to the console.
		/// </summary>
		public interface IPrintable
		{
			void Print ();
		}
	}
}
