/*
 * Parses an equation string into a tree of expression nodes and evaluates that tree against the
 * game clock. The constructor runs GeneralParser once. The parser drives the Lexer from Parser as
 * a recursive descent, with one method per precedence level, and throws on malformed text.
 * ComputePos then calls Apply on the root with the total game time in milliseconds. Each node
 * evaluates its children through static operator methods referenced by delegates, and the same
 * delegates key the tables used for printing and equality.
 */
using System;
using System.Collections.Generic;

namespace SteelMaths
{
	public class GeneralEquation : Equation
	{

		private Expression expr_;
		
		/// <summary>
		/// Parsing happens once here, so a malformed string throws from the constructor and no
		/// object is created.
		/// </summary>
		public GeneralEquation (String str) : base()
		{
			expr_ = new GeneralParser ().Parse (str);
		}

		/// <summary>
		/// t is in milliseconds, so "t/1000" grows by one per second of game time.
		/// </summary>
		public override float ComputePos (Microsoft.Xna.Framework.GameTime t)
		{
			return expr_.Apply ((float)(t.TotalGameTime.TotalMilliseconds));
		}

		protected abstract class Expression
		{
			/// <summary>
			/// Operators receive their operand nodes rather than values, so each one evaluates its
			/// children at the same t on demand.
			/// </summary>
			public delegate float BinOperatorDelegate (float t, Expression x, Expression y);
			public delegate float UniOperatorDelegate (float t, Expression x);

			protected Expression()
			{
			}
			
			/// <summary>
			/// These are float operations, so a zero divisor gives infinity or NaN rather than an
			/// exception; Pow computes in double and casts back to float.
			/// </summary>
			public static float Add(float t, Expression x, Expression y) { return x.Apply(t) + y.Apply(t); }
			public static float Sub(float t, Expression x, Expression y) { return x.Apply(t) - y.Apply(t); }
			public static float Mul(float t, Expression x, Expression y) { return x.Apply(t) * y.Apply(t); }
			public static float Div(float t, Expression x, Expression y) { return x.Apply(t) / y.Apply(t); }
			public static float Mod(float t, Expression x, Expression y) { return x.Apply(t) % y.Apply(t); }
			public static float Pow(float t, Expression x, Expression y) { return (float)Math.Pow(x.Apply(t), y.Apply(t)); }

			public static float Sin(float t, Expression x) { return (float)Math.Sin(x.Apply(t)); }
			public static float Cos(float t, Expression x) { return (float)Math.Cos(x.Apply(t)); }
			public static float Tan(float t, Expression x) { return (float)Math.Tan(x.Apply(t)); }
			
			/// <summary>
			/// UniAdd returns its operand unchanged; "u+" still becomes a node, so it shows in the
			/// printed tree.
			/// </summary>
			public static float UniAdd(float t, Expression x) { return x.Apply(t); }
			public static float UniSub(float t, Expression x) { return -x.Apply(t); }
			
			public abstract float Apply (float t);
			public abstract string Print (uint nbSpaces);

			/// <summary>
			/// Print writes the indented tree to the console and also returns it as a string.
			/// </summary>
			public string Print ()
			{
				return Print (0);
			}
			
			/// <summary>
			/// Writes nbSpaces tabs plus the "\_&gt; " marker to the console and returns the same
			/// text. For "2*3" the output is "\_&gt; *", then "\t\_&gt; 2" and "\t\_&gt; 3" on
			/// separate lines.
			/// </summary>
			protected string PrintSpaces (uint nbSpaces)
			{
				string str = "";
				for (uint i = nbSpaces; i != 0; --i)
				{
					Console.Write("\t");
					str += "\t";
				}
				str += "\\_> ";
				Console.Write("\\_> ");
				return str;
			}
		}
		
		protected enum ExprDataType
		{
			NUMBER, TIME, X, Y
		}

		/// <summary>
		/// Every node the parser builds derives from this class, and binary and unary nodes accept
		/// only DynExpression children.
		/// </summary>
		protected abstract class DynExpression : Expression
		{
			protected DynExpression() : base ( )
			{}
		}

		protected class BinOpExpression : DynExpression
		{
			/// <summary>
			/// Shared by all instances and filled by the first constructor call. Lookups by op_
			/// work because delegates to the same static method compare equal, including the ones
			/// made by DebugReflection.
			/// </summary>
			static Dictionary<BinOperatorDelegate, string> opStrDico_ =
			        new Dictionary<BinOperatorDelegate, string>();

			protected DynExpression x_;
			protected BinOperatorDelegate op_;
			protected DynExpression y_;
			
			private void InitOpStrDico()
			{
				if (opStrDico_.Count != 0)
				    return;

				opStrDico_.Add(Add, "+");
				opStrDico_.Add(Sub, "-");
				opStrDico_.Add(Mul, "*");
				opStrDico_.Add(Div, "/");
				opStrDico_.Add(Mod, "%");
				opStrDico_.Add(Pow, "^");
			}
			
			public BinOpExpression(DynExpression x, BinOperatorDelegate op, DynExpression y ) : base ( )
			{
			    x_ = x;
			    op_ = op;
			    y_ = y;
				InitOpStrDico ();
			}

			public override float Apply (float t)
			{
			    return op_ (t, x_, y_);
			}
			
			/// <summary>
			/// The operator symbol goes on this line, and the left operand, then the right one,
			/// follow one tab deeper.
			/// </summary>
			public override string Print (uint nbSpaces)
			{
				string ret = PrintSpaces (nbSpaces);
				Console.WriteLine (opStrDico_[op_]);
				ret += opStrDico_[op_];
				ret += "\n";
				ret += x_.Print (nbSpaces+1);
				ret += y_.Print (nbSpaces+1);
				
				return ret;
			}
			
			/// <summary>
			/// A null operand, including both being null, gives false.
			/// </summary>
			public static bool operator ==(BinOpExpression a, BinOpExpression b)
			{
			    if((object)a == null || (object)b == null)
			        return false;
			
			    // Children compare through Equals, so children of different expression kinds are
			    // not equal.
			    return a.op_ == b.op_
			    	&& a.x_.Equals(b.x_)
					&& a.y_.Equals(b.y_);
			}

			public static bool operator !=(BinOpExpression a, BinOpExpression b)
			{
			    return !(a == b);
			}

			public override bool Equals (object o)
			{
				return this == (o as BinOpExpression);
			}
			
			/// <summary>
			/// Built from the same parts that == compares, so equal nodes hash alike.
			/// </summary>
			public override int GetHashCode ()
			{
				return op_.GetHashCode () ^ x_.GetHashCode () ^ y_.GetHashCode ();
			}
		}

		protected class UniOpExpression : DynExpression
		{
			/// <summary>
			/// This is the same lazily filled shared table as the binary case; unary signs print as
			/// "+" and "-".
			/// </summary>
			static Dictionary<UniOperatorDelegate, string> opStrDico_ =
			        new Dictionary<UniOperatorDelegate, string>();

			protected UniOperatorDelegate op_;
			protected DynExpression x_;
			
			private void InitOpStrDico()
			{
			    if (opStrDico_.Count != 0)
			        return;
			
			    opStrDico_.Add(Sin, "Sin");
			    opStrDico_.Add(Cos, "Cos");
			    opStrDico_.Add(Tan, "Tan");
			    opStrDico_.Add(UniAdd, "+");
			    opStrDico_.Add(UniSub, "-");
			}
			
			public UniOpExpression(UniOperatorDelegate op, DynExpression x ) : base ( )
			{
			    x_ = x;
			    op_ = op;
				InitOpStrDico ();
			}

			public override float Apply (float t)
			{
			    return op_ (t, x_);
			}
			
			public override string Print (uint nbSpaces)
			{
				string ret = "";
			    ret += PrintSpaces (nbSpaces);
				Console.WriteLine (opStrDico_[op_]);
				ret += opStrDico_[op_];
				ret += "\n";
				ret += x_.Print (nbSpaces+1);
				
				return ret;
			}
			
			public static bool operator ==(UniOpExpression a, UniOpExpression b)
			{
			    if((object)a == null || (object)b == null)
			        return false;
			
			    // As in the binary case, the operand compares through Equals.
			    return a.op_ == b.op_
			    	&& a.x_.Equals(b.x_);
			}

			public static bool operator !=(UniOpExpression a, UniOpExpression b)
			{
			    return !(a == b);
			}

			public override bool Equals (object o)
			{
				return this == (o as UniOpExpression);
			}
			
			public override int GetHashCode ()
			{
				return op_.GetHashCode () ^ x_.GetHashCode ();
			}
		}

		protected class ValueExpression : DynExpression
		{
			/// <summary>
			/// Selects what Apply returns: value_ for NUMBER, or elapsed time for TIME.
			/// </summary>
			protected ExprDataType dataType_;
			protected float value_;
			/// <summary>
			/// Set at construction from a newly created GameTime, not from the GameTime passed to
			/// ComputePos; TIME nodes return t minus this offset.
			/// </summary>
			protected float time_;

			public ValueExpression (ExprDataType dataType) : this (dataType, 0)
			{
			}
			
			public ValueExpression (ExprDataType dataType, float value) : base ( )
			{
				dataType_ = dataType;
				value_ = value;
				time_ = (float)(new Microsoft.Xna.Framework.GameTime()).TotalGameTime.TotalMilliseconds;
			}

			public override float Apply (float t)
			{
				if (dataType_ == ExprDataType.NUMBER)
					return value_;
				if (dataType_ == ExprDataType.TIME)
					return t - time_;
				
				throw new System.NotImplementedException ("TODO: X and Y var handling!");
			}
			
			public override string Print (uint nbSpaces)
			{
				string ret = "";
				ret += PrintSpaces (nbSpaces);
				if (dataType_ == ExprDataType.NUMBER) {
					Console.WriteLine (value_);
					ret += value_;
					ret += "\n";
					return ret;
				}
				if (dataType_ == ExprDataType.TIME) {
					Console.WriteLine ("{0} (time)", time_);
					ret += time_;
					ret += " (time)";
					ret += "\n";
					return ret;
				}
				
				throw new System.NotImplementedException();
			}
			
			/// <summary>
			/// Nodes of different kinds never match. TIME nodes compare their offsets exactly, and
			/// NUMBER nodes match within 0.0001, so 0.10001 equals 0.1.
			/// </summary>
			public static bool operator ==(ValueExpression a, ValueExpression b)
			{
				if ((object)a == null || (object)b == null)
				    return false;
				
				if(a.dataType_ != b.dataType_)
				    return false;

				if(a.dataType_ == ExprDataType.TIME)
				    return a.time_ == b.time_;
				
				if(a.dataType_ == ExprDataType.NUMBER)
				    return Math.Abs(a.value_ - b.value_) < 0.0001;
				
				return false;
			}

			public static bool operator !=(ValueExpression a, ValueExpression b)
			{
			    return !(a == b);
			}

			public override bool Equals (object o)
			{
				return this == (o as ValueExpression);
			}
			
			// NUMBER nodes are equal within 0.0001, so only the kind is hashed.
			public override int GetHashCode ()
			{
				return dataType_.GetHashCode ();
			}
		}

		/// <summary>
		/// Each rule returns null on failure instead of throwing, and each caller passes that null
		/// up; only Parse turns it into an exception. Rules peek with GetToken(false) and consume
		/// with GetToken(true) once a token is accepted.
		/// </summary>
		protected class GeneralParser : Parser
		{
			/// <summary>
			/// The parser only looks up token types that its own type checks have already let
			/// through.
			/// </summary>
			protected Dictionary<TokenType, Expression.BinOperatorDelegate> tokenBinOpDict_;
			protected Dictionary<TokenType, Expression.UniOperatorDelegate> tokenUniOpDict_;
			
			public GeneralParser() : base ()
			{
				tokenBinOpDict_ = new Dictionary<TokenType, Expression.BinOperatorDelegate>();
				tokenUniOpDict_ = new Dictionary<TokenType, Expression.UniOperatorDelegate>();
				tokenBinOpDict_.Add (TokenType.PLUS,    Expression.Add);
				tokenBinOpDict_.Add (TokenType.MINUS,   Expression.Sub);
				tokenBinOpDict_.Add (TokenType.MUL,     Expression.Mul);
				tokenBinOpDict_.Add (TokenType.DIV,     Expression.Div);
				tokenBinOpDict_.Add (TokenType.MOD,     Expression.Mod);
				tokenBinOpDict_.Add (TokenType.POW,     Expression.Pow);
				
				tokenUniOpDict_.Add (TokenType.SIN, 	  Expression.Sin);
				tokenUniOpDict_.Add (TokenType.COS,       Expression.Cos);
				tokenUniOpDict_.Add (TokenType.TAN,       Expression.Tan);
				tokenUniOpDict_.Add (TokenType.UNIPLUS,   Expression.UniAdd);
				tokenUniOpDict_.Add (TokenType.UNIMINUS,  Expression.UniSub);
				
			}
			
			/// <summary>
			/// Both binary rules loop to the left, so "8-2-1" is read as (8-2)-1 = 5 and
			/// "8/2/2" as (8/2)/2 = 2. Pow is right-associative as usual.
			/// </summary>
			private DynExpression SumRule(Lexer lex)
			{
			    DynExpression x = ProdRule(lex);
			    if(x == null)
			        return null;
			
			    Token t = lex.GetToken(false);
			    while(t.type == TokenType.PLUS || t.type == TokenType.MINUS)
			    {
			        // Consumes the operator that was just peeked, so t keeps the same type.
			        t = lex.GetToken(true);
			        DynExpression y = ProdRule(lex);
			        if(y == null)
			            return null;
			
			        x = new BinOpExpression(x, tokenBinOpDict_[t.type], y);
			        t = lex.GetToken(false);
			    }
			
			    return x;
			}

			private DynExpression ProdRule (Lexer lex)
			{
			    DynExpression x = PowRule(lex);
			    if(x == null)
			        return null;
			
			    Token t = lex.GetToken(false);
				while (t.type == TokenType.MUL || t.type == TokenType.DIV || t.type == TokenType.MOD)
				{
			        t = lex.GetToken(true);
			        DynExpression y = PowRule(lex);
			        if(y == null)
			            return null;

			        x = new BinOpExpression(x, tokenBinOpDict_[t.type], y);
			        t = lex.GetToken(false);
			    }
			
			    return x;
			}

			private DynExpression PowRule(Lexer lex)
			{
			    DynExpression x = UniRule(lex);
			    if(x == null)
			        return null;
			
			    Token t = lex.GetToken(false);
				if (t.type == TokenType.POW)
				{
			        lex.GetToken(true);
			        // Recursing here instead of looping makes "2^3^2" evaluate as 2^(3^2) = 512.
			        DynExpression y = PowRule(lex);
			        if(y == null)
			            return null;
			
			        return new BinOpExpression(x, tokenBinOpDict_[t.type], y);
			    }
			
			    return x;
			}

			/// <summary>
			/// This is the leaf and prefix level: a number, t, a parenthesised sum, or a prefix
			/// operator; anything else, including NULL_TOKEN and ERROR, returns null. Example:
			/// "2*-3" is cleaned to "2*u-3", so the '-' arrives here as UNIMINUS and the result is
			/// 2 * (-3) = -6.
			/// </summary>
			private DynExpression UniRule(Lexer lex)
			{
			    Token t = lex.GetToken(false);
				if (t.type == TokenType.NUMBER)
				{
			        lex.GetToken(true);
			        return new ValueExpression(ExprDataType.NUMBER, t.value);
			    }
				else if (t.type == TokenType.TIME)
				{
					lex.GetToken(true);
					// TIME tokens carry value 0, so this node's value_ is 0 and Apply uses only t.
					return new ValueExpression(ExprDataType.TIME, t.value);
				}
				else if (t.type == TokenType.LPARENS)
				{
				    t = lex.GetToken(true);
				    DynExpression x = SumRule(lex);
				    
				    if(x != null)
				    {
				        // If the next token is not ')', control falls through to return null.
				        if(lex.GetToken(true).type == TokenType.RPARENS)
				            return x;
				    }
				}
				else if (tokenUniOpDict_.ContainsKey(t.type))
				{
				    // Functions need no parentheses: in "sin t^2", t is the operand, and PowRule
				    // then squares the result, giving (sin t)^2.
				    t = lex.GetToken(true);
				    // A sign takes a power and a function the next factor, so "-2+3" is 1, "-t^2" is
				    // -(t^2) and "sin(t)+1" is sin(t) + 1.
				    DynExpression x = (t.type == TokenType.UNIPLUS || t.type == TokenType.UNIMINUS) ? PowRule(lex) : UniRule(lex);
				    if(x != null)
				        return new UniOpExpression(tokenUniOpDict_[t.type], x);
				}
				
				return null;
			}

			public Expression Parse (String str)
			{
			    // Each call builds its own Lexer, so one GeneralParser can parse several strings.
			    Lexer lex = new Lexer(str);
			    // A null result (empty text, an open parenthesis, a trailing operator) or any
			    // leftover text throws.
			    Expression ret = SumRule(lex);
			
			    // Text left over also throws: "2t" parses 2 and stops at t.
			    if(ret != null && lex.IsFinished())
			        return ret;
				else
					throw new Exception ("Error in equation string!");
			}

		}
	}
}
