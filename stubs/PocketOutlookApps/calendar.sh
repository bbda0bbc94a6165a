#!/bin/sh
# Stands in for the device's calendar program, which OtO starts from its "View Calendar" entry
# (OtO.config, key CalendarApp). There is no such program here: this records that it was
# started, as one line "calendar <args>" appended to the file named by WINCE_LOG (when set), and
# says so on standard output.
[ -n "$WINCE_LOG" ] && echo "calendar $*" >> "$WINCE_LOG"
echo "calendar (stand-in) started"
