/* Stand-in for Windows' kernel32.dll: only the entry points EP calls. */
