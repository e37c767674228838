# Sample Python plug-in: gets the variables chosen on the panel as URL-encoded JSON (or the path
# of a file holding it); a list arrives as "^~", its separator and its items, and goes back as the
# separator and its items. Each is changed by its type; what it prints is the JSON to write back.
import json, os, sys, urllib.parse

data = sys.argv[1]
if os.path.isfile(data):
    with open(data, encoding="utf-8") as f:
        data = f.read()
variables = json.loads(urllib.parse.unquote_plus(data))
for name, value in variables.items():
    if isinstance(value, int):
        variables[name] = value + 1
    elif value.startswith("^~"):
        separator = value[2]
        items = value[3:].split(separator) if len(value) > 3 else []
        variables[name] = separator + separator.join(items + ["python"])
    else:
        variables[name] = value.upper() + " from Python"
print(json.dumps(variables))
