Dummy teacher page of the German content.
