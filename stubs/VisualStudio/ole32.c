/* Stands in for Windows' ole32.dll (no COM here): CoRegisterMessageFilter registers nothing, has no old
   filter to hand back, and reports success. The launcher's config maps ole32.dll to this libole32.so. */
int CoRegisterMessageFilter(void *newFilter, void **oldFilter)
{
	if (oldFilter)
		*oldFilter = 0;
	return 0;
}
