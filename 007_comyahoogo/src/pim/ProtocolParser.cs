/*
 * Writes WBXML sync documents and reads responses back. The static writeRequest writes header tags
 * and then commands until the serialized length reaches max_post_size, and it returns the rest for
 * a later request. writeRespone writes the response form, with info, status, optional time and
 * every command. parse fills the header fields and returns a CommandsIterator that reads commands
 * lazily from the same WbxmlParser, so the commands must be consumed before closeResponseStream
 * closes the input. The filter settings are static and shared by every instance.
 */
using System;
using javaNet.util;
using com.yahoo.go.j2me.wbxml;
using javaNet.io;

namespace com.yahoo.go.pim {
    public class ProtocolParser : ProtocolConstants {
        
        internal const int MBOOSTER_MAX_INSTANCES = 1;
        /// <summary>
        /// This size is checked before each command is written, so the whole document can go past
        /// it by up to one command.
        /// </summary>
        private const int max_post_size = 27000;
        
        private Vector commands;
        private string info = null;
        private string status = null;
        private int time = 0;
        private string anchor = null;
        internal int cmdCount = 0;
        private javaNet.util.Enumeration responseCommands = null;
        private InputStream responseInput = null;
        
        /// <summary>
        /// Both filter values start at 0, and a tag is written for any value of 0 or more, so these
        /// tags are sent unless setFilter passes negatives.
        /// </summary>
        private static int filterType = 0;
        private static int filterLimit = 0;
        /// <summary>
        /// parse overwrites this from tag 6, and writeRespone sends it; writeRequest always writes
        /// the constant 3 instead.
        /// </summary>
        private int appType = 3;
        /// <summary>
        /// With -1, writeRequest leaves out tag 5.
        /// </summary>
        private int seq = -1;
        public string[] deviceInfo = null;
        public bool doWbxml = false;
        
        public ProtocolParser(Vector commands) {
            this.commands = commands;
        }
        
        public ProtocolParser() {
            // Starts with an empty vector so that getCommands can append parsed commands to it.
            commands = new Vector();
        }
        
        public ProtocolParser(Vector commands, string info, string status) {
            this.commands = commands;
            this.info = info;
            this.status = status;
        }

		public static void setFilter(int _filterType, int _filterLimit) {
			filterType = _filterType;
			filterLimit = _filterLimit;
		}

        /// <summary>
        /// Returns null when every command fits. Otherwise it returns a new vector with the
        /// commands that were not written, in their original order.
        /// </summary>
        public static Vector writeRequest(OutputStream io, string anchor, Vector command, bool doWbxml, int seq) {
        	Vector pending = null;
            WbxmlSerializer ser = new WbxmlSerializer();
            ser.setOutput(io, "UTF-8");
            
            ser.startDocument("UTF-8", javaNet.lang.Boolean.TRUE);
            ser.startTag(0, 0);
            ProtocolConstants.stringTag(6, new javaNet.lang.Integer(3).ToString(), ser);
            if (doWbxml) {
				ProtocolConstants.stringTag(15, "wbxml", ser);
			}
			// A filter value of 0 is written, and only a negative value leaves the tag out.
			if (filterType >= 0) {
				ProtocolConstants.stringTag(23, new javaNet.lang.Integer(filterType).ToString(), ser);
			}
			if (filterLimit >= 0) {
				ProtocolConstants.stringTag(22, new javaNet.lang.Integer(filterLimit).ToString(), ser);
			}
			if (seq >= 0) {
				ProtocolConstants.stringTag(5, new javaNet.lang.Integer(seq).ToString(), ser);
			}
			
			if (anchor != null) {
            	ProtocolConstants.stringTag(19, anchor, ser);
            }
            
            javaNet.util.Enumeration e = command.elements();
            while (e.hasMoreElements())
            {
                Command c = (Command) e.nextElement();
                // For example, at a length of 26990 a 500-byte command is still written in full,
                // and every later command is moved to pending because the length is now past
                // 27000.
                if (ser.getLength() < max_post_size) {
                	c.output(ser);
                } else {
                	if (pending == null) {
                		pending = new Vector();
                	}
                	pending.addElement(c);
                }
            }
            ser.endTag();
            ser.endDocument();
            return pending;
        }
        
        public virtual void  writeRespone(javaNet.io.ByteArrayOutputStream io) {
            WbxmlSerializer ser = new WbxmlSerializer();
            ser.setOutput(io, "UTF-8");
            
            ser.startDocument("UTF-8", javaNet.lang.Boolean.TRUE);
            // The root here is (0, 1); requests use (0, 0).
            ser.startTag(0, 1);
            
            ProtocolConstants.stringTag(6, new javaNet.lang.Integer(appType).ToString(), ser);
            
           	// Info and status are dependent on the handler
           	ProtocolConstants.stringTag(2, info, ser);
    
    		ProtocolConstants.stringTag(3, status, ser);
            
            
            // Piggy back time requests onto another request
            if (time > 0) {
                ProtocolConstants.stringTag(12, (string)javaNet.lang.String.valueOf(time), ser);
            }
            
            
            // A null command vector writes only the header tags.
            if (commands != null) {
                javaNet.util.Enumeration e = commands.elements();
                // Send our commands
                while (e.hasMoreElements())
                {
                    ((Command) e.nextElement()).output(ser);
                }
            }
            
            ser.endTag();
            ser.endDocument();
        }
        
        /// <summary>
        /// Writes this parser's commands as a request, with its anchor and sequence number.
        /// </summary>
        public virtual void writeRequest(OutputStream io) {
            // The vector of commands that did not fit is not passed back to callers of this
            // overload.
            writeRequest(io, anchor, commands, doWbxml, seq);
        }
        
        /// <summary>
        /// The commands of the parsed response, read all at once; later calls give the same
        /// vector.
        /// </summary>
        public virtual Vector getCommands() {
            // Draining also empties the shared iterator, so getResponseCommands has no more
            // elements after this. If parse found no commands, the vector comes back unchanged.
            if (responseCommands != null) {
                while (responseCommands.hasMoreElements()) {
                    commands.addElement(responseCommands.nextElement());
                }
            }
            return commands;
        }
        
        public virtual javaNet.util.Enumeration getResponseCommands() {
            return this.responseCommands;
        }
        
        /// <summary>
        /// Reads the header tags until the first command tag (9). It then returns a lazy iterator
        /// that shares this parser. If the document ends with no commands, it returns null. The
        /// anchor is read from tag 20, although requests write it with tag 19. The stream is kept
        /// for closeResponseStream, which gives its connection back.
        /// </summary>
        public virtual javaNet.util.Enumeration parse(InputStream in_Renamed) {
            // The iterator is cleared first, so a parse that finds no commands leaves getCommands
            // returning only the existing vector.
            this.responseCommands = null;
            this.responseInput = in_Renamed;
            
            WbxmlParser xpp = new WbxmlParser();
            xpp.setInput(in_Renamed, "UTF-8");
            
            int eventType;
            // last holds the name of the latest start tag, and text goes to the field for that
            // tag. last is not reset on end tags, and text under any other tag is ignored.
            int last = -1;
            while (true)
            {
                eventType = xpp.next();
                if (eventType == WbxmlParser.START_TAG)
                {
                    last = xpp.getName();
                    if (last == 9)
                    {
                        this.responseCommands = new CommandsIterator(xpp);
                        return this.responseCommands;
                    }
                }
                else if (eventType == WbxmlParser.TEXT)
                {
                    if (last == 2)
                    {
                        info = xpp.getText();
                    }
                    else if (last == 3)
                    {
                        status = xpp.getText();
                    }
                    else if (last == 6)
                    {
                        appType = javaNet.lang.Integer.parseInt(xpp.getText());
                    }
                    else if (last == 12)
                    {
                        time = javaNet.lang.Integer.parseInt(xpp.getText());
                    }
                    else if (last == 20)
                    {
                        anchor = xpp.getText();
                    }
                    else if (last == 21)
                    {
                        cmdCount = javaNet.lang.Integer.parseInt(xpp.getText());
                    }
                }
                else if (eventType == WbxmlParser.END_DOCUMENT) {
                	// Reaching the end of the document without tag 9 leaves responseCommands null.
                	break;
                }
            }

            return null;
        }

        public virtual void  closeResponseStream() {
            if (this.responseInput != null) {
                try {
                    this.responseInput.close();
                    // If close throws, the error is swallowed and responseInput stays set, so a
                    // later call tries to close it again.
                    this.responseInput = null;
                } catch (System.IO.IOException) {}
            }
        }

        public virtual string  getInfo() {
            return info;
        }
        
        public virtual string  getStatusString() {
            return status;
        }
                       
        public virtual int  getAppType() {
            return appType;
        }                
 
        public virtual void setAppType(int appType) {
            this.appType = appType;
        }

        public virtual int  getTime() {
            return time;
        }
        
        public virtual void setTime(int time) {
            this.time = time;
        }
        
        /// <summary>
        /// Turns the status text into a number, so "200" gives 200; with no status it gives 0.
        /// </summary>
        public virtual int  getStatus() {
            if (status != null) {
                return javaNet.lang.Integer.parseInt(status);
            } else {
                return 0;
            }
        }
        
        public virtual int  getSeq() {
            return seq;
        }

        public virtual void setSeq(int seq) {
            this.seq = seq;
        }

        public virtual string getAnchor() {
        	return anchor;
        }
        
        public virtual void  setAnchor(string anchor) {
            this.anchor = anchor;
        }
        
        /// <summary>
        /// Keeps one parsed command ahead. The constructor needs the parser to be on a tag 9 start
        /// tag and parses that first command at once, so an error there comes out of parse.
        /// </summary>
        private class CommandsIterator : javaNet.util.Enumeration {
            private WbxmlParser xpp;
            private Command last;
            private System.IO.IOException readError;
            
            public CommandsIterator(WbxmlParser xpp) {
                this.xpp = xpp;
                
                int t = xpp.getName();
                if (t == 9) {
                    last = new Command();
                    last.parse(xpp);
                } else {
                    throw new System.SystemException("Invalid parser state: " + t);
                }
            }
            
            public virtual bool hasMoreElements() {
                // A stored read error counts as a further element, so the caller's next
                // nextElement call reaches the throw.
                if (last != null || readError != null) {
                    return true;
                } else {
                    return false;
                }
            }
            
            /// <summary>
            /// Hands back the buffered command and parses the next one. A start tag other than 9
            /// ends the iteration silently; an IO error is thrown on the following call.
            /// </summary>
            public virtual System.Object nextElement() {
                // The throw happens only after the buffered command has been handed out.
                if (last == null && readError != null) {
                    throw new System.SystemException("Error reading response command", readError);
                }
                Command t = last;
                // It is cleared before reading ahead, so running out of tags or failing to read
                // leaves no stale command that hasMoreElements could report.
                last = null;
                int eventType = -1;
                try {
                    // Skips text and end tags until the next start tag or the end of the document.
                    while (eventType != WbxmlParser.START_TAG && eventType != WbxmlParser.END_DOCUMENT) {
                        eventType = xpp.next();
                    }
                    if (eventType == WbxmlParser.START_TAG) {
                        int name = xpp.getName();
                        if (name == 9) {
                            last = new Command();
                            last.parse(xpp);
                        }
                    }
                } catch (System.IO.IOException ex) {
                    // The command taken from the buffer is still returned; the stored error is
                    // thrown on the next call.
                    readError = ex;
                }                
                return t;
            }
        }
    }
}
