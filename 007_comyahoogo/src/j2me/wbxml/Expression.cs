/*
 * Compiles XPath text into a tree of Expression nodes and evaluates that tree against
 * SimpleXMLNode trees. The nested Parser hands out one token at a time, and the chain from parseOr
 * down to parsePrimary consumes the tokens by recursive descent, lowest precedence first, so each
 * level builds binary nodes from the level below it. evaluate passes each node to evaluateKind,
 * which recurses into m_args. Location paths run through step, which walks one axis from each
 * context node, and through filter, which applies predicates with one-based positions. compare,
 * callFunction and the static conversions apply the XPath typing rules, and syntax, type and
 * lookup errors are thrown as exceptions.
 */
namespace com.yahoo.go.j2me.wbxml
{
	using System;

	using javaNet.util;
	using com.yahoo.go.app;
	using Double = javaNet.lang.Double;
	using Boolean = javaNet.lang.Boolean;

	/// <summary>
	/// XPath 1.0 expression over SimpleXMLNode trees, as the widget pages (XForms) use it in ref,
	/// nodeset, bind, if and while attributes. parse builds the expression tree once; evaluate
	/// runs it for a context node, context size and proximity position. Values are a Vector of
	/// SimpleXMLNode (node-set; a node-set of one node is given as that node), a string, a Double
	/// or a Boolean. The evaluation context array
	/// holds the variables (Hashtable, XPathFunction.CTX_VARS) and the function provider for the
	/// functions outside the core library (XPathFunction.CTX_FP), e.g. instance() and index().
	/// "/" is the instance element above the context node (its child is the document element);
	/// without one, the topmost node is taken as the document element.
	/// </summary>
	public class Expression
	{
		// node kinds
		private const int OP_OR = 1;
		/// <summary>
		/// Each kind selects one branch of evaluateKind, so the values must stay distinct.
		/// </summary>
		private const int OP_AND = 2;
		private const int OP_EQ = 3;
		private const int OP_NE = 4;
		private const int OP_LT = 5;
		private const int OP_LE = 6;
		private const int OP_GT = 7;
		private const int OP_GE = 8;
		private const int OP_ADD = 9;
		private const int OP_SUB = 10;
		private const int OP_MUL = 11;
		private const int OP_DIV = 12;
		private const int OP_MOD = 13;
		private const int OP_NEG = 14;
		private const int OP_UNION = 15;
		/// <summary>
		/// LITERAL, NUMBER, VARIABLE and ROOT are leaves and have null m_args.
		/// </summary>
		private const int LITERAL = 16;
		private const int NUMBER = 17;
		private const int VARIABLE = 18;
		private const int FUNCTION = 19;
		private const int PATH = 20; // m_args[0] = start (null: context node), then steps
		private const int ROOT = 21;
		private const int STEP = 22; // m_name = axis, m_text = node test, m_args = predicates
		private const int FILTER = 23; // m_args[0] = primary, then predicates

		/// <summary>
		/// Decides which of the fields below carry meaning for this node.
		/// </summary>
		private int m_kind;
		/// <summary>
		/// The axis for STEP, the function name for FUNCTION and the variable name for VARIABLE;
		/// otherwise null.
		/// </summary>
		private string m_name;
		/// <summary>
		/// The unquoted text for LITERAL, the source digits for NUMBER and the node test for STEP,
		/// such as "*", "xf:*" or "text()".
		/// </summary>
		private string m_text;
		/// <summary>
		/// Set only for NUMBER nodes, by parsePrimary after construction, so evaluation never
		/// parses the text again.
		/// </summary>
		private double m_number;
		/// <summary>
		/// Operands in order: two for binary operators, one for OP_NEG, the call arguments for
		/// FUNCTION, and the layouts noted on PATH, STEP and FILTER.
		/// </summary>
		private Expression[] m_args;

		/// <summary>
		/// m_number is not a constructor parameter. NUMBER nodes get it assigned right after they
		/// are built.
		/// </summary>
		private Expression(int kind, string name, string text, Expression[] args)
		{
			m_kind = kind;
			m_name = name;
			m_text = text;
			m_args = args;
		}

		//------------------------------------------------------------------ parsing

		private class Parser
		{
			/// <summary>
			/// The source text and the read position, which always points just past the current
			/// token.
			/// </summary>
			private string m_s;
			private int m_pos;
			/// <summary>
			/// The current token. It is null at end of input, and for a string literal it holds the
			/// text without its quotes.
			/// </summary>
			internal string m_token;
			/// <summary>
			/// At most one flag is true. Punctuation and operator tokens leave all three false.
			/// </summary>
			internal bool m_isName;
			internal bool m_isString;
			internal bool m_isNumber;

			internal Parser(string s)
			{
				m_s = s;
				m_pos = 0;
				nextToken();
			}

			/// <summary>
			/// A string literal never matches, so the literal 'or' in "a = 'or'" is not read as the
			/// operator.
			/// </summary>
			internal bool at(string t)
			{
				return m_token != null && !m_isString && m_token.Equals(t);
			}

			internal void expect(string t)
			{
				if (!at(t))
				{
					// The position in the message is already past the offending token.
					throw new System.ArgumentException("XPath: '" + t + "' expected at " + m_pos + " in " + m_s);
				}
				nextToken();
			}

			/// <summary>
			/// Reads the next non-blank character without consuming it. Callers use it to tell
			/// "count(" from a name test and "child::" from an element name.
			/// </summary>
			internal char peekChar()
			{
				int p = m_pos;
				while (p < m_s.Length && char.IsWhiteSpace(m_s[p]))
				{
					p++;
				}
				return p < m_s.Length ? m_s[p] : '\0';
			}

			/// <summary>
			/// The order of the checks decides ambiguous input: quotes first, then numbers, names,
			/// two-character operators and finally single characters.
			/// </summary>
			internal void nextToken()
			{
				m_isName = m_isString = m_isNumber = false;
				while (m_pos < m_s.Length && char.IsWhiteSpace(m_s[m_pos]))
				{
					m_pos++;
				}
				if (m_pos >= m_s.Length)
				{
					m_token = null;
					return ;
				}
				char c = m_s[m_pos];
				int start = m_pos;
				if (c == '"' || c == '\'')
				{
					// A literal ends at the next matching quote with no escapes. For example,
					// 'a"b' yields a"b, because a double quote inside single quotes is plain text.
					int end = m_s.IndexOf(c, m_pos + 1);
					if (end < 0)
					{
						throw new System.ArgumentException("XPath: unterminated string in " + m_s);
					}
					m_token = m_s.Substring(m_pos + 1, end - m_pos - 1);
					m_pos = end + 1;
					m_isString = true;
					return ;
				}
				// A dot counts as a number only when a digit follows, so ".5" is the number 0.5,
				// while "." and ".." reach the operator checks.
				if (char.IsDigit(c) || (c == '.' && m_pos + 1 < m_s.Length && char.IsDigit(m_s[m_pos + 1])))
				{
					while (m_pos < m_s.Length && (char.IsDigit(m_s[m_pos]) || m_s[m_pos] == '.'))
					{
						m_pos++;
					}
					m_token = m_s.Substring(start, m_pos - start);
					m_isNumber = true;
					return ;
				}
				if (char.IsLetter(c) || c == '_')
				{
					// Names may contain '-', '.' and a single ':', so "xf:model" and "starts-with"
					// are one token each. "child::x" stops before the "::". Because of this, "a-b"
					// is read as one name, and subtraction needs spaces, as in "a - b".
					while (m_pos < m_s.Length && (char.IsLetterOrDigit(m_s[m_pos]) || m_s[m_pos] == '_' || m_s[m_pos] == '-' || m_s[m_pos] == '.' || (m_s[m_pos] == ':' && m_pos + 1 < m_s.Length && m_s[m_pos + 1] != ':')))
					{
						m_pos++;
					}
					// "name:*" is one name test
					if (m_pos + 1 < m_s.Length && m_s[m_pos - 1] == ':' && m_s[m_pos] == '*')
					{
						// The loop stopped after the colon because '*' is not a name character.
						// Taking the star makes "xf:*" one token.
						m_pos++;
					}
					m_token = m_s.Substring(start, m_pos - start);
					m_isName = true;
					return ;
				}
				// These are tried before single characters, so "//" is not read as two "/" tokens
				// and "!=" is not read as "!".
				string[] two = new string[]{"//", "::", "..", "!=", "<=", ">="};
				for (int i = 0; i < two.Length; i++)
				{
					if (string.CompareOrdinal(m_s, m_pos, two[i], 0, 2) == 0)
					{
						m_token = two[i];
						m_pos += 2;
						return ;
					}
				}
				// Any other character becomes a one-character token. Unknown characters are left
				// for the parser to reject.
				m_token = c.ToString();
				m_pos++;
			}
		}

		/// <summary>Parses an XPath expression; null for null or empty text.</summary>
		public static Expression parse(string text)
		{
			// Text made only of whitespace also yields null, so callers must handle a null
			// expression.
			if (text == null || text.Trim().Length == 0)
			{
				return null;
			}
			Parser p = new Parser(text);
			Expression e = parseOr(p);
			// Input left over after a complete expression, as in "a b", is an error rather than
			// being ignored.
			if (p.m_token != null)
			{
				throw new System.ArgumentException("XPath: unexpected '" + p.m_token + "' in " + text);
			}
			return e;
		}

		private static Expression binary(int kind, Expression a, Expression b)
		{
			return new Expression(kind, null, null, new Expression[]{a, b});
		}

		/// <summary>
		/// Each level loops, so operators associate to the left: "a or b or c" becomes OR(OR(a, b),
		/// c).
		/// </summary>
		private static Expression parseOr(Parser p)
		{
			Expression e = parseAnd(p);
			// "or" is an operator only at this point, after an operand. A leading "or" has already
			// been read lower down as an element name step.
			while (p.m_isName && p.at("or"))
			{
				p.nextToken();
				e = binary(OP_OR, e, parseAnd(p));
			}
			return e;
		}

		private static Expression parseAnd(Parser p)
		{
			Expression e = parseEquality(p);
			while (p.m_isName && p.at("and"))
			{
				p.nextToken();
				e = binary(OP_AND, e, parseEquality(p));
			}
			return e;
		}

		private static Expression parseEquality(Parser p)
		{
			Expression e = parseRelational(p);
			// Equality binds more loosely than comparison, so "a < b = c" becomes EQ(LT(a, b), c).
			while (p.at("=") || p.at("!="))
			{
				int kind = p.at("=") ? OP_EQ : OP_NE;
				p.nextToken();
				e = binary(kind, e, parseRelational(p));
			}
			return e;
		}

		private static Expression parseRelational(Parser p)
		{
			Expression e = parseAdditive(p);
			while (p.at("<") || p.at("<=") || p.at(">") || p.at(">="))
			{
				int kind = p.at("<") ? OP_LT : p.at("<=") ? OP_LE : p.at(">") ? OP_GT : OP_GE;
				p.nextToken();
				e = binary(kind, e, parseAdditive(p));
			}
			return e;
		}

		private static Expression parseAdditive(Parser p)
		{
			Expression e = parseMultiplicative(p);
			while (p.at("+") || p.at("-"))
			{
				int kind = p.at("+") ? OP_ADD : OP_SUB;
				p.nextToken();
				e = binary(kind, e, parseMultiplicative(p));
			}
			return e;
		}

		private static Expression parseMultiplicative(Parser p)
		{
			Expression e = parseUnary(p);
			while (p.at("*") || (p.m_isName && (p.at("div") || p.at("mod"))))
			{
				int kind = p.at("*") ? OP_MUL : p.at("div") ? OP_DIV : OP_MOD;
				p.nextToken();
				e = binary(kind, e, parseUnary(p));
			}
			return e;
		}

		private static Expression parseUnary(Parser p)
		{
			// Recursion allows "--1". Union binds tighter than negation, so "-a|b" becomes
			// NEG(UNION(a, b)), and "-a*b" becomes MUL(NEG(a), b).
			if (p.at("-"))
			{
				p.nextToken();
				return new Expression(OP_NEG, null, null, new Expression[]{parseUnary(p)});
			}
			Expression e = parsePath(p);
			while (p.at("|"))
			{
				p.nextToken();
				e = binary(OP_UNION, e, parsePath(p));
			}
			return e;
		}

		/// <summary>
		/// These are the tokens that can begin a location step. parsePath uses this to decide
		/// whether a "/" stands alone.
		/// </summary>
		private static bool startsStep(Parser p)
		{
			return p.m_isName || p.at(".") || p.at("..") || p.at("@") || p.at("*");
		}

		/// <summary>
		/// There are three kinds of start: "/" or "//" gives a ROOT start, a primary with optional
		/// predicates gives a filter start, and anything else gives a relative path whose start is
		/// null, meaning the context node.
		/// </summary>
		private static Expression parsePath(Parser p)
		{
			Vector parts = new Vector();
			Expression start = null;
			if (p.at("/") || p.at("//"))
			{
				start = new Expression(ROOT, null, null, null);
				bool descendant = p.at("//");
				p.nextToken();
				if (descendant)
				{
					// "//" is shorthand for "/descendant-or-self::node()/", so "//a" becomes ROOT,
					// descendant-or-self::node() and then child::a.
					parts.addElement(new Expression(STEP, "descendant-or-self", "node()", new Expression[0]));
				}
				else if (!startsStep(p))
				{
					return start; // just "/"
				}
			}
			else if (p.m_isString || p.m_isNumber || p.at("(") || p.at("$") || (p.m_isName && p.peekChar() == '(' && !isNodeType(p.m_token)))
			{
				Expression primary = parsePrimary(p);
				Vector filter = new Vector();
				filter.addElement(primary);
				while (p.at("["))
				{
					filter.addElement(parsePredicate(p));
				}
				// Without predicates the primary itself is the start, with no FILTER wrapper.
				start = filter.size() == 1 ? primary : new Expression(FILTER, null, null, toArray(filter));
				if (!p.at("/") && !p.at("//"))
				{
					// With no following slash, the result is the primary or filter itself rather
					// than a PATH. For example, "'abc'" evaluates straight to a string.
					return start;
				}
				bool descendant = p.at("//");
				p.nextToken();
				if (descendant)
				{
					parts.addElement(new Expression(STEP, "descendant-or-self", "node()", new Expression[0]));
				}
			}
			parts.addElement(parseStep(p));
			while (p.at("/") || p.at("//"))
			{
				if (p.at("//"))
				{
					// This inserts the same descendant-or-self::node() step as a leading "//",
					// between the two steps it joins.
					parts.addElement(new Expression(STEP, "descendant-or-self", "node()", new Expression[0]));
				}
				p.nextToken();
				parts.addElement(parseStep(p));
			}
			// The start may be null here. evaluateKind reads a null first argument as the context
			// node.
			parts.insertElementAt(start, 0);
			return new Expression(PATH, null, null, toArray(parts));
		}

		private static bool isNodeType(string name)
		{
			return name.Equals("node") || name.Equals("text") || name.Equals("comment") || name.Equals("processing-instruction");
		}

		/// <summary>
		/// The "." and ".." abbreviations return without reading predicates.
		/// </summary>
		private static Expression parseStep(Parser p)
		{
			if (p.at("."))
			{
				p.nextToken();
				return new Expression(STEP, "self", "node()", new Expression[0]);
			}
			if (p.at(".."))
			{
				p.nextToken();
				return new Expression(STEP, "parent", "node()", new Expression[0]);
			}
			string axis = "child";
			if (p.at("@"))
			{
				axis = "attribute";
				p.nextToken();
			}
			else if (p.m_isName && p.peekChar() == ':')
			{
				// The lexer stopped before "::", so a ':' as the next raw character marks an
				// explicit axis name. The name is not checked here, and step throws for an unknown
				// axis.
				axis = p.m_token;
				p.nextToken();
				p.expect("::");
			}
			string test;
			if (p.at("*"))
			{
				test = "*";
				p.nextToken();
			}
			else if (p.m_isName)
			{
				test = p.m_token;
				p.nextToken();
				// Node type tests get "()" appended, so "text()" tests for text nodes while a bare
				// "text" still names an element.
				if (isNodeType(test) && p.at("("))
				{
					p.nextToken();
					p.expect(")");
					test = test + "()";
				}
			}
			else
			{
				// This is reached by input such as "a/" or "a/(b)", where no name, "*" or
				// abbreviation follows a slash.
				throw new System.ArgumentException("XPath: step expected");
			}
			Vector predicates = new Vector();
			while (p.at("["))
			{
				predicates.addElement(parsePredicate(p));
			}
			return new Expression(STEP, axis, test, toArray(predicates));
		}

		private static Expression parsePredicate(Parser p)
		{
			p.expect("[");
			Expression e = parseOr(p);
			p.expect("]");
			return e;
		}

		private static Expression parsePrimary(Parser p)
		{
			Expression e;
			if (p.m_isString)
			{
				e = new Expression(LITERAL, null, p.m_token, null);
				p.nextToken();
			}
			else if (p.m_isNumber)
			{
				e = new Expression(NUMBER, null, p.m_token, null);
				// The invariant culture keeps "1.5" meaning one and a half on devices whose locale
				// uses a decimal comma.
				e.m_number = System.Double.Parse(p.m_token, System.Globalization.CultureInfo.InvariantCulture);
				p.nextToken();
			}
			else if (p.at("$"))
			{
				p.nextToken();
				// In "$x" the token after the "$" supplies the variable name.
				e = new Expression(VARIABLE, p.m_token, null, null);
				p.nextToken();
			}
			else if (p.at("("))
			{
				p.nextToken();
				// Parentheses only group. The inner expression is returned with no node of its
				// own.
				e = parseOr(p);
				p.expect(")");
			}
			else
			{
				// Any other token is taken as a function name, and its arguments are full
				// expressions separated by commas.
				string name = p.m_token;
				p.nextToken();
				p.expect("(");
				Vector args = new Vector();
				if (!p.at(")"))
				{
					args.addElement(parseOr(p));
					while (p.at(","))
					{
						p.nextToken();
						args.addElement(parseOr(p));
					}
				}
				p.expect(")");
				e = new Expression(FUNCTION, name, null, toArray(args));
			}
			return e;
		}

		private static Expression[] toArray(Vector v)
		{
			Expression[] a = new Expression[v.size()];
			v.copyInto(a);
			return a;
		}

		//------------------------------------------------------------------ evaluation

		/// <summary>
		/// Evaluates for the context node (size and position of the context) with the context
		/// array { -, variables, function provider }.
		/// </summary>
		public virtual object evaluate(object[] ctx, SimpleXMLNode node, int size, int position)
		{
			// An empty Vector stays a Vector, so only single-node results change type.
			object result = evaluateKind(ctx, node, size, position);
			// a node-set of one node is that node (the callers turn it back with toVec)
			if (result is Vector && ((Vector) result).size() == 1)
			{
				return ((Vector) result).elementAt(0);
			}
			return result;
		}

		private object evaluateKind(object[] ctx, SimpleXMLNode node, int size, int position)
		{
			switch (m_kind)
			{
				case OP_OR:
					// C# short-circuit evaluation means the right operand is not evaluated when
					// the left one decides, so a failing right side goes unnoticed then.
					return new Boolean(toBool(m_args[0].evaluate(ctx, node, size, position)) || toBool(m_args[1].evaluate(ctx, node, size, position)));
				case OP_AND:
					return new Boolean(toBool(m_args[0].evaluate(ctx, node, size, position)) && toBool(m_args[1].evaluate(ctx, node, size, position)));
				case OP_EQ:
				case OP_NE:
				case OP_LT:
				case OP_LE:
				case OP_GT:
				case OP_GE:
					return new Boolean(compare(m_kind, m_args[0].evaluate(ctx, node, size, position), m_args[1].evaluate(ctx, node, size, position)));
				case OP_ADD:
				case OP_SUB:
				case OP_MUL:
				case OP_DIV:
				case OP_MOD:
				{
					double a = toDouble(m_args[0].evaluate(ctx, node, size, position));
					double b = toDouble(m_args[1].evaluate(ctx, node, size, position));
					// IEEE arithmetic applies: 1 div 0 gives Infinity and 0 div 0 gives NaN. The
					// C# remainder takes the sign of the dividend, so -5 mod 3 is -2.
					double r = m_kind == OP_ADD ? a + b : m_kind == OP_SUB ? a - b : m_kind == OP_MUL ? a * b : m_kind == OP_DIV ? a / b : a % b;
					return new Double(r);
				}
				case OP_NEG:
					return new Double(- toDouble(m_args[0].evaluate(ctx, node, size, position)));
				case OP_UNION:
				{
					// The result keeps the left nodes in order and then appends right nodes not
					// already present. It is not sorted into document order.
					Vector result = toNodeSet(m_args[0].evaluate(ctx, node, size, position));
					Vector b = toNodeSet(m_args[1].evaluate(ctx, node, size, position));
					for (int i = 0; i < b.size(); i++)
					{
						if (!result.contains(b.elementAt(i)))
						{
							result.addElement(b.elementAt(i));
						}
					}
					return result;
				}
				case LITERAL:
					return m_text;
				case NUMBER:
					return new Double(m_number);
				case VARIABLE:
				{
					// A missing table or name throws. A variable therefore cannot hold null.
					Hashtable vars = ctx != null && ctx.Length > XPathFunction.CTX_VARS ? (Hashtable) ctx[XPathFunction.CTX_VARS] : null;
					object v = vars == null ? null : vars.get(m_name);
					if (v == null)
					{
						throw new System.ArgumentException("XPath: unknown variable $" + m_name);
					}
					return v;
				}
				case FUNCTION:
					return callFunction(ctx, node, size, position);
				case ROOT:
				{
					// the instance element above the node, else the topmost node
					Vector result = new Vector();
					// Walks up from the context node and stops at the first instance element on
					// the way. If there is none, it ends on the topmost node. A null context gives
					// an empty set.
					SimpleXMLNode root = node;
					for (SimpleXMLNode n = node; n != null; n = n.m_parent)
					{
						root = n;
						if (n.m_type == SimpleXMLNode.TYPE_ELEMENT && n.applyNodeTest("instance", SimpleXMLNode.TYPE_ELEMENT))
						{
							break;
						}
					}
					if (root != null)
					{
						result.addElement(root);
					}
					return result;
				}
				case FILTER:
				{
					// Predicates apply one after another, and each renumbers positions over what
					// the previous one kept. For example, "(a|b)[2]" keeps the second node of the
					// union.
					Vector nodes = toNodeSet(m_args[0].evaluate(ctx, node, size, position));
					for (int i = 1; i < m_args.Length; i++)
					{
						nodes = filter(nodes, m_args[i], ctx);
					}
					return nodes;
				}
				case PATH:
				{
					Vector nodes;
					if (m_args[0] == null)
					{
						// A relative path starts from the context node alone.
						nodes = new Vector();
						if (node != null)
						{
							nodes.addElement(node);
						}
					}
					else
					{
						nodes = toNodeSet(m_args[0].evaluate(ctx, node, size, position));
					}
					for (int i = 1; i < m_args.Length; i++)
					{
						// Only the first step after a ROOT start gets the document element
						// handling that step provides.
						nodes = m_args[i].step(nodes, ctx, m_args[0] != null && m_args[0].m_kind == ROOT && i == 1);
					}
					return nodes;
				}
			}
			throw new System.InvalidOperationException("XPath: bad expression");
		}

		/// <summary>Applies a step to each node of the set; fromRoot: the nodes are the topmost nodes ("/").</summary>
		private Vector step(Vector nodes, object[] ctx, bool fromRoot)
		{
			Vector result = new Vector();
			for (int i = 0; i < nodes.size(); i++)
			{
				SimpleXMLNode n = (SimpleXMLNode) nodes.elementAt(i);
				Vector selection = new Vector();
				// This applies only on the child and descendant-or-self axes. Other axes from a
				// topmost node take the ordinary branches below.
				if (fromRoot && n.m_parent == null && !n.applyNodeTest("instance", SimpleXMLNode.TYPE_ELEMENT) && (m_name.Equals("child") || m_name.Equals("descendant-or-self")))
				{
					// a topmost node that is no instance element is the document element, a child of "/"
					if (m_name.Equals("child"))
					{
						if (n.applyNodeTest(m_text, SimpleXMLNode.TYPE_ELEMENT))
						{
							selection.addElement(n);
						}
					}
					else
					{
						n.getDescendants(m_text, selection, false, true);
					}
				}
				else if (m_name.Equals("child"))
				{
					// As the calls here pair them, the first flag limits the search to direct
					// children and the second includes the node itself.
					n.getDescendants(m_text, selection, true, false);
				}
				else if (m_name.Equals("descendant"))
				{
					n.getDescendants(m_text, selection, false, false);
				}
				else if (m_name.Equals("descendant-or-self"))
				{
					n.getDescendants(m_text, selection, false, true);
				}
				else if (m_name.Equals("self"))
				{
					if (n.applyNodeTest(m_text, SimpleXMLNode.TYPE_ALL))
					{
						selection.addElement(n);
					}
				}
				else if (m_name.Equals("parent"))
				{
					// The same flag pattern applies to ancestors: parent is the nearest ancestor
					// only.
					n.getAncestors(m_text, selection, true, false);
				}
				else if (m_name.Equals("ancestor"))
				{
					n.getAncestors(m_text, selection, false, false);
				}
				else if (m_name.Equals("ancestor-or-self"))
				{
					n.getAncestors(m_text, selection, false, true);
				}
				else if (m_name.Equals("attribute"))
				{
					n.getAtributes(m_text, selection);
				}
				else if (m_name.Equals("following-sibling"))
				{
					// The flag selects preceding rather than following siblings.
					n.getSiblings(m_text, selection, false);
				}
				else if (m_name.Equals("preceding-sibling"))
				{
					n.getSiblings(m_text, selection, true);
				}
				else if (m_name.Equals("following"))
				{
					n.getPrecOrFoll(m_text, selection, false);
				}
				else if (m_name.Equals("preceding"))
				{
					n.getPrecOrFoll(m_text, selection, true);
				}
				else
				{
					throw new System.ArgumentException("XPath: unknown axis " + m_name);
				}
				// attributes are no children
				if (!m_name.Equals("attribute") && !m_name.Equals("self"))
				{
					// The loop runs backwards so that removing an entry does not shift entries not
					// yet visited.
					for (int k = selection.size() - 1; k >= 0; k--)
					{
						if (((SimpleXMLNode) selection.elementAt(k)).m_type == SimpleXMLNode.TYPE_ATTRIBUTE)
						{
							selection.removeElementAt(k);
						}
					}
				}
				for (int p = 0; p < m_args.Length; p++)
				{
					// Predicates run on each context node's own selection, so in "a/b[1]" every a
					// contributes its own first b.
					selection = filter(selection, m_args[p], ctx);
				}
				for (int k = 0; k < selection.size(); k++)
				{
					// The same node reached from several context nodes, as with "//" paths, is
					// kept only once, at its first position.
					if (!result.contains(selection.elementAt(k)))
					{
						result.addElement(selection.elementAt(k));
					}
				}
			}
			return result;
		}

		private static Vector filter(Vector nodes, Expression predicate, object[] ctx)
		{
			Vector result = new Vector();
			// Every predicate sees the size of the whole input set as last() and its one-based
			// index as position().
			int size = nodes.size();
			for (int i = 0; i < size; i++)
			{
				SimpleXMLNode n = (SimpleXMLNode) nodes.elementAt(i);
				object v = predicate.evaluate(ctx, n, size, i + 1);
				// A number keeps a node only when it equals the position, so "[2]" keeps the
				// second node. Any other result is tested as a boolean, and a single matched node
				// counts as true.
				bool keep = v is Double ? ((Double) v).doubleValue() == i + 1 : toBool(v);
				if (keep)
				{
					result.addElement(n);
				}
			}
			return result;
		}

		private static bool compare(int op, object a, object b)
		{
			// The checks run in order: boolean equality first, then a node-set on either side,
			// then equality by number or by string, and finally relational operators, which always
			// compare numbers.
			if ((op == OP_EQ || op == OP_NE) && (a is Boolean || b is Boolean))
			{
				bool beq = toBool(a) == toBool(b);
				return op == OP_EQ ? beq : !beq;
			}
			// a node-set compares true when one of its nodes does
			if (a is Vector || a is SimpleXMLNode)
			{
				Vector va = toNodeSet(a);
				for (int i = 0; i < va.size(); i++)
				{
					// Each node's string value is compared against b. If b is also a node-set, the
					// recursion takes the reversed branch below, so two node-sets are equal when
					// any pair of their nodes matches.
					if (compare(op, strValue(va.elementAt(i)), b))
					{
						return true;
					}
				}
				return false;
			}
			if (b is Vector || b is SimpleXMLNode)
			{
				// The operands swap, so the operator is mirrored: "5 < $set" becomes "$set > 5".
				return compare(reverse(op), b, a);
			}
			if (op == OP_EQ || op == OP_NE)
			{
				bool eq;
				if (a is Double || b is Double)
				{
					// Either side being a number makes the comparison numeric. So "5 = '5.0'" is
					// true, while "'abc' < 'abd'" is false because both sides become NaN.
					eq = toDouble(a) == toDouble(b);
				}
				else
				{
					eq = strValue(a).Equals(strValue(b));
				}
				return op == OP_EQ ? eq : !eq;
			}
			double x = toDouble(a);
			double y = toDouble(b);
			return op == OP_LT ? x < y : op == OP_LE ? x <= y : op == OP_GT ? x > y : x >= y;
		}

		private static int reverse(int op)
		{
			// EQ and NE are symmetric and come back unchanged.
			return op == OP_LT ? OP_GT : op == OP_LE ? OP_GE : op == OP_GT ? OP_LT : op == OP_GE ? OP_LE : op;
		}

		private object callFunction(object[] ctx, SimpleXMLNode node, int size, int position)
		{
			// Every argument is evaluated before dispatch, including those of functions that the
			// provider handles.
			object[] args = new object[m_args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				args[i] = m_args[i].evaluate(ctx, node, size, position);
			}
			string s0 = args.Length > 0 ? strValue(args[0]) : null;
			switch (m_name)
			{
				case "last":
					// last() and position() return the size and position that filter passed down
					// with the context node.
					return new Double(size);
				case "position":
					return new Double(position);
				case "count":
					return new Double(toNodeSet(args[0]).size());
				case "true":
					return new Boolean(true);
				case "false":
					return new Boolean(false);
				case "not":
					return new Boolean(!toBool(args[0]));
				case "boolean":
					return new Boolean(toBool(args[0]));
				case "string":
					// Without an argument, the context node supplies the string.
					return args.Length > 0 ? s0 : strValue(node);
				case "number":
					return args.Length > 0 ? new Double(toDouble(args[0])) : toNumber(strValue(node));
				case "concat":
				{
					javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
					for (int i = 0; i < args.Length; i++)
					{
						sb.append(strValue(args[i]));
					}
					return sb.ToString();
				}
				case "contains":
					return new Boolean(s0.IndexOf(strValue(args[1]), StringComparison.Ordinal) >= 0);
				case "starts-with":
					return new Boolean(s0.StartsWith(strValue(args[1]), StringComparison.Ordinal));
				case "substring-before":
				{
					int i = s0.IndexOf(strValue(args[1]), StringComparison.Ordinal);
					return i < 0 ? "" : s0.Substring(0, i);
				}
				case "substring-after":
				{
					string s1 = strValue(args[1]);
					int i = s0.IndexOf(s1, StringComparison.Ordinal);
					return i < 0 ? "" : s0.Substring(i + s1.Length);
				}
				case "substring":
				{
					// characters whose position p satisfies start <= p < start + length (rounded)
					double start = System.Math.Floor(toDouble(args[1]) + 0.5);
					double end = args.Length > 2 ? start + System.Math.Floor(toDouble(args[2]) + 0.5) : double.PositiveInfinity;
					javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
					for (int i = 0; i < s0.Length; i++)
					{
						if (i + 1 >= start && i + 1 < end)
						{
							sb.append(s0[i]);
						}
					}
					return sb.ToString();
				}
				case "string-length":
					return new Double((args.Length > 0 ? s0 : strValue(node)).Length);
				case "normalize-space":
				{
					string s = args.Length > 0 ? s0 : strValue(node);
					// Splits on space, tab, carriage return and newline, drops the empty pieces
					// and rejoins them with single spaces, so "  a \n b " becomes "a b".
					return string.Join(" ", s.Split(new char[]{' ', '\t', '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries));
				}
				case "translate":
				{
					string from = strValue(args[1]);
					string to = strValue(args[2]);
					javaNet.lang.StringBuffer sb = new javaNet.lang.StringBuffer();
					for (int i = 0; i < s0.Length; i++)
					{
						// The first occurrence in from decides the replacement. Characters whose
						// index is past the end of to are dropped, so translate('--aaa--', 'abc-',
						// 'ABC') gives "AAA".
						int k = from.IndexOf(s0[i]);
						if (k < 0)
						{
							sb.append(s0[i]);
						}
						else if (k < to.Length)
						{
							sb.append(to[k]);
						}
					}
					return sb.ToString();
				}
				case "sum":
				{
					// Each node's string value is converted, and one node that is not a number
					// makes the whole sum NaN.
					Vector v = toNodeSet(args[0]);
					double sum = 0;
					for (int i = 0; i < v.size(); i++)
					{
						sum += toDouble(strValue(v.elementAt(i)));
					}
					return new Double(sum);
				}
				case "floor":
					return new Double(System.Math.Floor(toDouble(args[0])));
				case "ceiling":
					return new Double(System.Math.Ceiling(toDouble(args[0])));
				case "round":
					return round(args[0]);
				case "name":
				case "local-name":
				{
					// A non-node argument such as a string yields null from getFirstNode and
					// therefore an empty result.
					SimpleXMLNode n = args.Length > 0 ? (SimpleXMLNode) getFirstNode(args[0]) : node;
					if (n == null)
					{
						return "";
					}
					int colon = n.m_name.IndexOf(':');
					// local-name drops everything up to the first colon, so "xf:model" gives
					// "model", while name keeps "xf:model".
					return m_name.Equals("local-name") && colon >= 0 ? n.m_name.Substring(colon + 1) : n.m_name;
				}
			}
			XPathFunction provider = ctx != null && ctx.Length > XPathFunction.CTX_FP ? (XPathFunction) ctx[XPathFunction.CTX_FP] : null;
			// A provider must return a non-null value for each name it handles, because null is
			// read as an unknown function.
			object result = provider == null ? null : provider.call(m_name, args, node, size, position);
			if (result == null)
			{
				throw new System.ArgumentException("XPath: unknown function " + m_name + "()");
			}
			return result;
		}

		//------------------------------------------------------------------ conversions

		/// <summary>String value: of the first node of a node-set, of a node, a number or a boolean.</summary>
		public static string strValue(object v)
		{
			if (v == null)
			{
				return "";
			}
			if (v is string)
			{
				return (string) v;
			}
			if (v is SimpleXMLNode)
			{
				return ((SimpleXMLNode) v).getStringValue();
			}
			if (v is Vector)
			{
				Vector vec = (Vector) v;
				return vec.size() == 0 ? "" : strValue(vec.elementAt(0));
			}
			if (v is Double)
			{
				double d = ((Double) v).doubleValue();
				if (System.Double.IsNaN(d))
				{
					return "NaN";
				}
				if (System.Double.IsInfinity(d))
				{
					return d > 0 ? "Infinity" : "-Infinity";
				}
				// Integral values below 1e15 print without a fraction, so 3.0 becomes "3". Other
				// values use round-trip formatting in the invariant culture, such as "0.5".
				if (d == System.Math.Floor(d) && System.Math.Abs(d) < 1e15)
				{
					return ((long) d).ToString();
				}
				return d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			}
			if (v is Boolean)
			{
				return ((Boolean) v).booleanValue() ? "true" : "false";
			}
			return v.ToString();
		}

		/// <summary>
		/// Numbers are true unless zero or NaN, a single node is always true, and strings are true
		/// when non-empty, so even "false" is true.
		/// </summary>
		public static bool toBool(object v)
		{
			if (v == null)
			{
				return false;
			}
			if (v is Boolean)
			{
				return ((Boolean) v).booleanValue();
			}
			if (v is Double)
			{
				double d = ((Double) v).doubleValue();
				return d != 0 && !System.Double.IsNaN(d);
			}
			if (v is Vector)
			{
				return ((Vector) v).size() > 0;
			}
			if (v is SimpleXMLNode)
			{
				return true;
			}
			return strValue(v).Length > 0;
		}

		/// <summary>Number value of a string; NaN when it is no number.</summary>
		public static Double toNumber(string s)
		{
			double d;
			// Only a leading sign and a decimal point are allowed after trimming, so "1e3",
			// "1,000" and "" all give NaN.
			if (s != null && System.Double.TryParse(s.Trim(), System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out d))
			{
				return new Double(d);
			}
			return new Double(System.Double.NaN);
		}

		/// <summary>
		/// Booleans map to 1 and 0. Everything else goes through its string value, so null and
		/// empty node-sets give NaN.
		/// </summary>
		private static double toDouble(object v)
		{
			if (v is Double)
			{
				return ((Double) v).doubleValue();
			}
			if (v is Boolean)
			{
				return ((Boolean) v).booleanValue() ? 1 : 0;
			}
			return toNumber(strValue(v)).doubleValue();
		}

		/// <summary>The number rounded to the nearest integer, halves up.</summary>
		public static Double round(object v)
		{
			double d = toDouble(v);
			if (System.Double.IsNaN(d) || System.Double.IsInfinity(d))
			{
				return new Double(d);
			}
			// Halves round upwards: 2.5 gives 3 and -2.5 gives -2.
			return new Double(System.Math.Floor(d + 0.5));
		}

		/// <summary>A node-set holding the node.</summary>
		public static object toVec(SimpleXMLNode node)
		{
			// A null node gives an empty set rather than null.
			Vector v = new Vector();
			if (node != null)
			{
				v.addElement(node);
			}
			return v;
		}

		/// <summary>The first node of a node-set, the node itself, or null.</summary>
		public static object getFirstNode(object v)
		{
			if (v is Vector)
			{
				Vector vec = (Vector) v;
				return vec.size() == 0 ? null : vec.elementAt(0);
			}
			// Any other value, such as a string or number, gives null.
			return v as SimpleXMLNode;
		}

		private static Vector toNodeSet(object v)
		{
			if (v is Vector)
			{
				// The copy lets union and other callers append nodes without changing the
				// evaluated value they were given.
				Vector copy = new Vector();
				Vector vec = (Vector) v;
				for (int i = 0; i < vec.size(); i++)
				{
					copy.addElement(vec.elementAt(i));
				}
				return copy;
			}
			if (v is SimpleXMLNode)
			{
				return (Vector) toVec((SimpleXMLNode) v);
			}
			// Strings, numbers and booleans are not node-sets, so for example count('a') throws
			// here.
			throw new System.ArgumentException("XPath: node-set expected");
		}
	}
}
