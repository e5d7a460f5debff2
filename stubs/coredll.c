/* Stand-in for Windows CE's coredll.dll, built as libcoredll.so beside HSKCards.exe, where
   Mono looks for it. It adds and removes no font: both calls return 0, the device's answer
   when no font was added or removed. */
int AddFontResource(const char *file) { (void) file; return 0; }
int RemoveFontResource(const char *file) { (void) file; return 0; }
