Dummy student page of the German content.
